/*
 * Exercises ChessClassicEngine through its public surface. Positions come from a new engine's
 * starting board or from Chess.Position, which takes a space-separated list of piece letters and
 * squares (upper case white, lower case black), the side to move and optional castling flags. Play
 * takes from-to moves and returns the engine, so calls chain. Results are read back through At,
 * GameTurn, sanMove and the gameMove flag array. Computer searches finish asynchronously, so those
 * tests poll IsFinished through Chess.Wait before asserting.
 */
using System;
using Xunit;

public class EngineTests
{
	[Fact]
	public void NewGameHasTheStartingBoardAndWhiteToMove()
	{
		ChessClassicEngine engine = new ChessClassicEngine();
		Assert.Equal("white", engine.GameTurn);
		Assert.Equal("wRook", engine.At("a1"));
		Assert.Equal("wKing", engine.At("e1"));
		Assert.Equal("wPawn", engine.At("h2"));
		Assert.Equal("", engine.At("e4"));
		Assert.Equal("bQueen", engine.At("d8"));
		Assert.Equal("bKnight", engine.At("g8"));
	}

	[Fact]
	public void SquareAndDestinationChecksRefuseTheWrongSideAndIllegalMoves()
	{
		ChessClassicEngine engine = new ChessClassicEngine();
		Assert.True(engine.IsSquareValid("e2"));
		// IsSquareValid refuses a square holding the side not to move, and also an empty one.
		Assert.False(engine.IsSquareValid("e7"));
		Assert.False(engine.IsSquareValid("e4"));
		Assert.True(engine.IsDestinationValid("e2", "e4"));
		Assert.True(engine.IsDestinationValid("g1", "f3"));
		Assert.False(engine.IsDestinationValid("e2", "e5"));
		Assert.False(engine.IsDestinationValid("g1", "g3"));
		Assert.False(engine.IsDestinationValid("a1", "a2"));
		engine.Play("d2-d4", "e7-e6", "c2-c4", "f8-b4");
		// White is in check: a move that ignores it is refused, a block is not.
		Assert.False(engine.IsDestinationValid("g1", "f3"));
		Assert.True(engine.IsDestinationValid("b1", "c3"));
		Assert.True(engine.IsSquareValid("b1"));
		// b4 holds the checking black bishop, which white cannot select.
		Assert.False(engine.IsSquareValid("b4"));
	}

	[Fact]
	public void MovesAreWrittenInSanAndPassTheTurn()
	{
		ChessClassicEngine engine = new ChessClassicEngine().Play("g1-f3");
		// A single knight able to reach f3 needs no from-square in the SAN.
		Assert.Equal("Nf3", engine.sanMove);
		Assert.Equal("black", engine.GameTurn);
		engine.Play("d7-d5", "f3-g1", "e7-e6", "e2-e4", "a7-a6", "e4-d5");
		Assert.Equal("exd5", engine.sanMove);
		// gameMove[3] holds the moved piece's letter, P for the capturing pawn.
		Assert.Equal("P", engine.gameMove[3]);
		engine.Play("d8-d5");
		Assert.Equal("Qxd5", engine.sanMove);
		// The knight went back to g1 earlier, so the g1 and c3 knights can both reach e2.
		engine.Play("b1-c3", "d5-a5", "g1-e2");
		// Two knights reach e2; the file tells them apart.
		Assert.Equal("Nge2", engine.sanMove);
		engine.Play("a5-e5", "d2-d3");
		engine.Play("e5-e2");
		// The queen's capture on e2 gives check: slot 5 is the check flag, checkedSquare names the
		// king's square, and the turn passes back to white.
		Assert.Equal("y", engine.gameMove[5]);
		Assert.Equal("e1", engine.checkedSquare);
		Assert.Equal("white", engine.GameTurn);
	}

	[Fact]
	public void CastlingAndEnPassantMoveTheSecondPiece()
	{
		// Black's d-pawn double-steps past the white pawn already on e5, the one case that opens
		// en passant; exd6 lands behind it and slot 4 flags the capture.
		ChessClassicEngine engine = new ChessClassicEngine().Play("e2-e4", "a7-a6", "e4-e5", "d7-d5", "e5-d6");
		Assert.Equal("exd6", engine.sanMove);
		Assert.Equal("y", engine.gameMove[4]);
		// The taken pawn is removed from d5, not from the landing square d6.
		Assert.Equal("", engine.At("d5"));
		engine.Play("c7-d6", "g1-f3", "a6-a5", "f1-c4", "a5-a4", "e1-g1");
		// A two-file king step is played as castling, and the rook goes from h1 to f1 as the
		// second piece.
		Assert.Equal("O-O", engine.sanMove);
		Assert.Equal("wKing", engine.At("g1"));
		Assert.Equal("wRook", engine.At("f1"));
		Assert.Equal("", engine.At("h1"));
	}

	[Fact]
	public void MateAndStalemateAreFlagged()
	{
		ChessClassicEngine engine = new ChessClassicEngine().Play("f2-f3", "e7-e5", "g2-g4", "d8-h4");
		// The queen mates along the h4-e1 diagonal; slot 6 is the mate flag.
		Assert.Equal("y", engine.gameMove[6]);
		Assert.True(engine.Defeated);
		Assert.False(engine.IsStaleMate);

		engine = Chess.Position("Kb6 Qc1 ka8", "white").Play("c1-c7");
		// Qc7 covers a7, b7 and b8 without attacking a8, so black cannot move: slot 7 is set while
		// slot 6 stays n, telling stalemate from mate.
		Assert.Equal("y", engine.gameMove[7]);
		Assert.Equal("n", engine.gameMove[6]);
		Assert.True(engine.IsStaleMate);

		// Black stalemates white: white's replies are the ones counted.
		engine = Chess.Position("Ka1 kb3 qc8", "black").Play("c8-c2");
		Assert.True(engine.IsStaleMate);

		// The only reply is an en passant capture: neither mate nor stalemate.
		engine = Chess.Position("Kh1 Qb6 Nd3 Pe2 ka8 pd4", "white").Play("e2-e4");
		Assert.False(engine.IsStaleMate);
		Assert.Equal(1, engine.possibleMoves);
	}

	[Fact]
	public void DeepAnalysisJudgesKingSafetyOnThePositionReached()
	{
		// Black's one move is Kg8; after Qb8+ it has only Kh7 left.
		ChessClassicEngine engine = Chess.Position("Kf5 Qb1 kh8", "white").Play("f5-f6");
		// Now b1 covers h7, but after Qb8+ that diagonal is empty and h7 opens, so the single Kg8
		// reply is judged on the board reached after each move.
		Assert.Equal(1, engine.possibleMoves);
		Assert.True(engine.isToSurrender);
	}

	[Fact]
	public void CastlingNeedsItsRookAndNoAttackedKingSquare()
	{
		ChessClassicEngine engine = Chess.Position("Ke1 Ra1 Rh1 ke8 rf8", "white", "True,True,True");
		// The f8 rook covers f1, which the king crosses for O-O; O-O-O via d1 stays open.
		Assert.False(engine.IsDestinationValid("e1", "g1"));
		Assert.True(engine.IsDestinationValid("e1", "c1"));
		Assert.False(Chess.Position("Ke1 Ra1 Rh1 ke8 re7", "white", "True,True,True").IsDestinationValid("e1", "c1"));
		// The flags allow O-O, but h1 holds a black knight instead of the rook.
		Assert.False(Chess.Position("Ke1 Ra1 ke8 nh1", "white", "True,True,True").IsDestinationValid("e1", "g1"));

		// Black's replies: king d8 d7 e7, O-O-O but not O-O through f8, 10 + 9 rook moves.
		engine = Chess.Position("Ke1 Rf1 ke8 ra8 rh8", "white", "True,True,True").Play("e1-d1");
		// Worked count: the king has d8, d7 and e7, since f7 and f8 lie on the rook's file; O-O-O
		// adds 1; the a8 rook has a7 to a1 and b8 to d8, 10; the h8 rook has h7 to h1, g8 and f8,
		// 9; 3 + 1 + 10 + 9 = 23.
		Assert.Equal(23, engine.possibleMoves);
	}

	// The computer plays black after white's move.
	static ChessClassicEngine ComputerReplies(string pieces, string move)
	{
		ChessClassicEngine engine = Chess.Position(pieces, "white");
		engine.isAgainstComputer = true;
		engine.myColor = "computerBlack";
		engine.treeDepth = 2;
		engine.Play(move).CalculateMyMove();
		Chess.Wait(() => engine.IsFinished);
		return engine;
	}

	[Fact]
	public void ComputerTakesEnPassantOnlyRightAfterADoubleStep()
	{
		ChessClassicEngine engine = ComputerReplies("Kh1 Qb6 Nd3 Pe2 ka8 pd4", "e2-e4");
		// captureData names the pawn by its own square e4, which is emptied while the capturing
		// pawn lands on e3.
		Assert.Equal("dxe3", engine.sanMove);
		Assert.Equal("y", engine.myGameMove[4]);
		Assert.Equal("white-pawn-e4", engine.captureData);
		Assert.Equal("bPawn", engine.At("e3"));
		Assert.Equal("", engine.At("e4"));
		Assert.Equal(99, engine.Board[0]);

		// A plain capture leaves the pawn behind its target alone.
		engine = ComputerReplies("Kh1 Qe4 Pe5 Pa2 ka8 pd5", "a2-a4");
		// The computer takes the queen with the d5 pawn; the double step before was on the a-file,
		// so the e5 pawn beside the target stays and slot 4 stays n.
		Assert.Equal("white-queen-e4", engine.captureData);
		Assert.Equal("n", engine.myGameMove[4]);
		Assert.Equal("wPawn", engine.At("e5"));

		// A capture from the start rank opens no en passant.
		engine = ComputerReplies("Kh1 Qe6 ka8 pd7", "h1-g1");
		Assert.Equal("bPawn", engine.At("e6"));
		// A one-square diagonal capture from the start rank is no double step, so no en passant
		// opens.
		Assert.False(engine.PlayerPassant);
	}

	[Fact]
	public void ComputerWithoutAMoveEndsItsSearch()
	{
		ChessClassicEngine engine = Chess.Position("Kb6 Qc7 ka8", "white");
		engine.isAgainstComputer = true;
		// Setting GameTurn too puts the computer to move at once, in a position where black's king
		// has no move.
		engine.myColor = engine.GameTurn = "computerBlack";
		engine.CalculateMyMove();
		Chess.Wait(() => engine.IsFinished);
		Assert.True(engine.Defeated);
		// With no move to find, the search still finishes, reporting Defeated and slot 7.
		Assert.Equal("y", engine.myGameMove[7]);
	}

	[Fact]
	public void PromotionWaitsForThePieceThenPassesTheTurn()
	{
		ChessClassicEngine engine = Chess.Position("Ke1 Pa7 ke8", "white").Play("a7-a8");
		Assert.Equal("y", engine.gameMove[8]);
		// Slot 8 flags the pending promotion, and the turn stays white until a piece is chosen.
		Assert.Equal("white", engine.GameTurn);
		engine.PromotePlayerPawn("a8-knight");
		Chess.Wait(() => engine.IsFinished);
		Assert.Equal("wKnight", engine.At("a8"));
		Assert.Equal("black", engine.GameTurn);
	}

	[Fact]
	public void ComputerAnswersWithALegalMove()
	{
		ChessClassicEngine engine = new ChessClassicEngine();
		engine.isAgainstComputer = true;
		engine.myColor = "computerWhite";
		engine.treeDepth = 2;
		// Restart is called after myColor is set; the assertion shows the computer then has the
		// turn.
		engine.Restart();
		Assert.Equal("computerWhite", engine.GameTurn);
		engine.CalculateMyMove();
		Chess.Wait(() => engine.IsFinished);
		string from = engine.myGameMove[1], to = engine.myGameMove[2];
		// A fresh engine judges the move from the starting position, since this engine's board has
		// already changed.
		Assert.True(new ChessClassicEngine().IsDestinationValid(from, to), from + "-" + to);
		Assert.Equal("", engine.At(from));
		Assert.StartsWith("w", engine.At(to));
		Assert.Equal("black", engine.GameTurn);
	}

	[Fact]
	public void HistoryUndoesAndRedoesCastlingOfBothSides()
	{
		ChessClassicEngine engine = Chess.Position("Ke1 Ra1 Rh1 ke8 ra8 rh8", "white", "True,True,True").Play("e1-c1");
		engine.UndoHistoricMove("O-O-O", true);
		// Undo reports each piece as colour-piece-from-to with the squares reversed, the rook
		// through historyCastleMove; redo reports them forward again.
		Assert.Equal("white-king-c1-e1", engine.historyMove);
		Assert.Equal("white-rook-d1-a1", engine.historyCastleMove);
		Assert.Equal("wKing", engine.At("e1"));
		Assert.Equal("wRook", engine.At("a1"));
		engine.RedoHistoricMove("O-O-O", true);
		Assert.Equal("white-rook-a1-d1", engine.historyCastleMove);
		Assert.Equal("wKing", engine.At("c1"));
		Assert.Equal("wRook", engine.At("d1"));

		engine.Play("e8-g8");
		engine.UndoHistoricMove("O-O", false);
		Assert.Equal("black-king-g8-e8", engine.historyMove);
		Assert.Equal("black-rook-f8-h8", engine.historyCastleMove);
		Assert.Equal("bRook", engine.At("h8"));
		engine.RedoHistoricMove("O-O", false);
		Assert.Equal("black-rook-h8-f8", engine.historyCastleMove);
		Assert.Equal("bKing", engine.At("g8"));
	}

	[Fact]
	public void HistoryUndoOfACaptureRestoresTheTakenPiece()
	{
		ChessClassicEngine engine = new ChessClassicEngine().Play("e2-e4", "d7-d5", "e4-d5");
		engine.UndoHistoricMove("e4-xd5", true);
		Assert.Equal("white-pawn-d5-e4", engine.historyMove);
		// restorePiece names the taken piece as colour-piece-square, and the piece is put back on
		// d5.
		Assert.Equal("black-pawn-d5", engine.restorePiece);
		Assert.Equal("bPawn", engine.At("d5"));
		Assert.Equal("wPawn", engine.At("e4"));
	}

	[Fact]
	public void StateStringRoundTrips()
	{
		ChessClassicEngine engine = new ChessClassicEngine().Play("e2-e4", "e7-e5", "e1-e2");
		string[] state = engine.GetStateAsString().Split('*');
		// Parts are joined by '*'; part 1 holds the castling flags, and the king's walk to e2
		// turns off the middle one.
		Assert.Equal("True,False,True", state[1]);
		ChessClassicEngine copy = new ChessClassicEngine();
		copy.FillStateWithString(state[0], state[1], state[2], "0", true, "black", false);
		// Filling a new engine from the first three parts must print an identical state string.
		Assert.Equal(engine.GetStateAsString(), copy.GetStateAsString());
		Assert.Equal("black", copy.GameTurn);
		Assert.Equal("e8", copy.checkedSquare);
	}

	[Fact]
	public void SanMovesReplayOnTheBoardAndAnIllegalOneThrows()
	{
		ChessClassicEngine engine = new ChessClassicEngine();
		string[] played = engine.UpdateBoardFromMoves(new string[] { "e4", "e5", "Nf3", "Nc6", "Bb5", "a6", "Bxc6", "dxc6", "O-O", "Qd4+" });
		// SAN is replayed into from-to form: piece moves keep their letter, a captured piece other
		// than a pawn adds its letter after x, O-O is kept and check stays as a trailing plus.
		Assert.Equal(new string[] { "e2-e4", "e7-e5", "Ng1-f3", "Nb8-c6", "Bf1-b5", "a7-a6", "Bb5-xNc6", "d7-xBc6", "O-O", "Qd8-d4+" }, played);
		Assert.Equal("wKing", engine.At("g1"));
		Assert.Equal("bPawn", engine.At("c6"));
		engine = new ChessClassicEngine();
		Assert.Equal("e5-xd6", engine.UpdateBoardFromMoves(new string[] { "e4", "a6", "e5", "d5", "exd6" })[4]);
		Assert.Equal("", engine.At("d5"));
		// No black pawn can reach e4 after 1. e4, and no knight can reach f4 from the start, so
		// both throw.
		Assert.Throws<Exception>(() => new ChessClassicEngine().UpdateBoardFromMoves(new string[] { "e4", "e4" }));
		Assert.Throws<Exception>(() => new ChessClassicEngine().UpdateBoardFromMoves(new string[] { "Nf4" }));
	}

	[Fact]
	public void FiftyIdleMovesEachDrawUnlessAPawnMoves()
	{
		ChessClassicEngine engine = new ChessClassicEngine();
		engine.IdleMoveCounter = 99;
		engine.Play("e2-e4");
		// A pawn move resets the idle counter to 0, so 99 leads to no draw.
		Assert.Equal(0, engine.IdleMoveCounter);
		Assert.False(engine.IsStaleMate);
		engine.IdleMoveCounter = 49;
		engine.Play("g8-f6");
		Assert.False(engine.IsDraw());
		engine.IdleMoveCounter = 99;
		engine.Play("g1-f3");
		// Worked threshold: 49 plus the knight move is 50, no draw; 99 plus one is 100, which
		// draws and sets slot 7.
		Assert.True(engine.IsDraw());
		Assert.Equal("y", engine.gameMove[7]);
	}
}
