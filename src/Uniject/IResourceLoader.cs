/*
 * Opens a text file by path for reading.
 */
using System.IO;

namespace Uniject {
	public interface IResourceLoader {
		TextReader openTextFile(string path);
	}
}
