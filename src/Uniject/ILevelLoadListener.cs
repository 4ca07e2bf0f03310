/*
 * Registers an action to run when a level loads.
 */
using System;

namespace Uniject {
	public interface ILevelLoadListener {
		void registerListener(Action action);
	}
}
