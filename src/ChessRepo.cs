using UnityEngine;
using System.Collections;

[System.Serializable]
public class ChessRepo : MonoBehaviour {

	// Six sets, filled by the scene: 13 prefabs a set in ChessClassicEngine.setPieces order (the
	// board first), and 12 ghost pieces a set (white pawn, rook, knight, bishop, queen, king, then black).
	public GameObject[] chessSets;
	public GameObject[] ghostSets;

	public virtual GameObject[] GetChessSet(int set){
		GameObject[] pieces = new GameObject[13];
		System.Array.Copy(chessSets, set*13, pieces, 0, 13);
		return pieces;
	}

	public virtual GameObject[] GetGhostSet(int set){
		GameObject[] ghosts = new GameObject[12];
		System.Array.Copy(ghostSets, set*12, ghosts, 0, 12);
		return ghosts;
	}
}
