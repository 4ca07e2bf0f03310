/*
 * Node of a move search tree. It stores one move's from and to squares, optional castling or en
 * passant squares, a check flag, its depth and score, and links to its parent and children. The
 * constructors differ only in which move details they fill; the parent is fixed at construction
 * and children are added through the Children list.
 */
using System.Collections.Generic;

public class TreeNode 
{
	private TreeNode parentNode;
	
	private byte level;
	
	private int nodeValue;
	private bool isTerminalNode;
	
	private sbyte sqPassant;
	private bool isPassantCapture;
	
	private bool isCheckNode;
	
	private sbyte moveFrom;
	private sbyte moveTo;
	
	private sbyte castleFrom;
	private sbyte castleTo;
	
	/// <summary>
	/// Constructors do not add the new node to its parent's list, so callers add children here
	/// themselves.
	/// </summary>
	private List<TreeNode> children;
	
	/// <summary>
	/// Plain move: the castle squares stay 0 and there is no en passant data.
	/// </summary>
	public TreeNode(TreeNode parentNode, byte level, sbyte moveFrom, sbyte moveTo, bool isCheckNode)
	{
		this.parentNode = parentNode;
		
		this.level = level;
		children = new List<TreeNode>();
		
		this.moveFrom = moveFrom;
		this.moveTo = moveTo;
		
		sqPassant = 0;
		isPassantCapture = false;
		
		this.isCheckNode = isCheckNode;
		
		isTerminalNode = false;
	}
	public TreeNode(TreeNode parentNode, byte level, sbyte moveFrom, sbyte moveTo, sbyte castleFrom, sbyte castleTo, bool isCheckNode)
	{
		this.parentNode = parentNode;
		
		this.level = level;
		children = new List<TreeNode>();
		
		this.moveFrom = moveFrom;
		this.moveTo = moveTo;
		
		sqPassant = 0;
		isPassantCapture = false;
		
		this.isCheckNode = isCheckNode;
		
		this.castleFrom = castleFrom;
		this.castleTo = castleTo;
		
		isTerminalNode = false;
	}
	
	public TreeNode(TreeNode parentNode, byte level, sbyte moveFrom, sbyte moveTo, sbyte sqPassant, bool isPassantCapture, bool isCheckNode)
	{
		this.parentNode = parentNode;
		
		this.level = level;
		children = new List<TreeNode>();
		
		this.moveFrom = moveFrom;
		this.moveTo = moveTo;
		
		this.sqPassant = sqPassant;
		this.isPassantCapture = isPassantCapture;
		
		this.isCheckNode = isCheckNode;
		
		isTerminalNode = false;
	}
	
	/// <summary>
	/// Copies move, level, value and terminal flag but shares the same children list, so a child
	/// added to either node appears in both. Castle, en passant and check fields stay at their
	/// defaults.
	/// </summary>
	public TreeNode(TreeNode node){
		parentNode = node.parentNode;
		children = node.Children;
		level = node.Level;
		moveFrom = node.moveFrom;
		moveTo = node.moveTo;
		nodeValue = node.NodeValue;
		isTerminalNode = node.IsTerminalNode;
	}
	
	/// <summary>
	/// Node with no parent, level 0 and move squares 0.
	/// </summary>
	public TreeNode()
	{
		children = new List<TreeNode>();
		isTerminalNode = false;
	}
	
	public TreeNode ParentNode 
	{
		get{return parentNode;}		
	}
	
	public byte Level
	{
		get {return level;}
		set {level = value;}
	}
	
	public sbyte MoveFrom
	{
		get {return moveFrom;}
		set {moveFrom = value;}
	}
	
	public sbyte MoveTo
	{
		get {return moveTo;}
		set {moveTo = value;}
	}
	
	public sbyte CastleFrom
	{
		get {return castleFrom;}
	}
	
	public sbyte CastleTo
	{
		get {return castleTo;}
	}
	
	public int NodeValue
	{
		get{return nodeValue;}
		set{nodeValue = value;}
	}
	
	public bool IsTerminalNode
	{
		get{return isTerminalNode;}
		set{isTerminalNode = value;}
	}
	
	public bool IsCheckNode
	{
		get{return isCheckNode;}
		set{isCheckNode = value;}
	}

	public sbyte SqPassant
	{
		get {return sqPassant;}
	}

	public bool IsPassantCapture
	{
		get {return isPassantCapture;}
	}
	
	public List<TreeNode> Children
	{
		get {return children;}
		set {children = value;}
	}
	
	~TreeNode()
	{
		children = null;
		
		parentNode = null;
	}
}
