/*
 * Component that Scenes adds to every ghost prefab, holding square names such as g1 and f3.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GhostPieceControl : MonoBehaviour {

	//Replayed move
	public string strFrom;
	public string strTo;
}
