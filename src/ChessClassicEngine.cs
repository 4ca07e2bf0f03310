/*
 * Plays and records chess on a 120-cell array in which ten cells make a row, each playing square
 * sits at (10 - rank) * 10 + file number, and the surrounding cells hold 99. White pieces are
 * positive, black negative, and each piece has its own value, so Array.IndexOf finds its square.
 * Moves from the user or from a SAN list are checked, applied and reported as notation and y/n
 * flags. Computer moves come from a depth-limited alpha-beta search over TreeNode paths that are
 * replayed onto clones of the board. PutMove, UpdateMove, PromotePlayerPawn and CalculateMyMove
 * run on a worker thread and clear isFinished until it ends.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using Random = System.Random;

/// <summary>
/// Search scratch values such as piecePos, evalIter, auxBoard, boardState and the iteration
/// counters are instance fields, not locals. The worker thread and any public call made while it
/// runs therefore read and write the same fields.
/// </summary>
public class ChessClassicEngine
{

    /// <summary>
    /// GetPieceAt returns these values cast to int, with board (0) standing for an empty square;
    /// the white kinds come before the black ones in the same order.
    /// </summary>
    public enum setPieces
    {
        board,
        wPawn,
        wRook,
        wKnight,
        wBishop,
        wQueen,
        wKing,
        bPawn,
        bRook,
        bKnight,
        bBishop,
        bQueen,
        bKing
    };


    /// <summary>
    /// Inside the class the turn is set to "white", "black", "computerWhite" or "computerBlack".
    /// Many tests use Contains("hite") or Contains("lack"), so a computer turn also matches its
    /// colour.
    /// </summary>
    public string GameTurn
    {
        get { return gameTurn; }
        set { gameTurn = value; }
    }
    /// <summary>
    /// Only CalculateMyMove copies this into internalTreeDepth; the other entry points use a fixed
    /// depth of 4.
    /// </summary>
    public int treeDepth = 4;
    /// <summary>
    /// Names the side the generators treat as "my" pieces. "computerBlack" makes it black; any
    /// other value, the empty string included, makes it white. Several methods set it for a moment
    /// to the side opposite a mover, so that level-one generation with isMyTurn false lists that
    /// mover's moves, and then empty it again.
    /// </summary>
    public string myColor = string.Empty;
    /// <summary>
    /// Square names such as "e2" for the last move, set by PutMove or GetMoveToPlay and emptied by
    /// ClearMyMove.
    /// </summary>
    public string moveFrom;
    public string moveTo;
    /// <summary>
    /// Rook squares of the last castling move, written as square names.
    /// </summary>
    public string castleFrom;
    public string castleTo;
    /// <summary>
    /// Output of GetKingPosition; checkedSquare copies it whenever a king is found in check.
    /// </summary>
    public string kingPosition;
    /// <summary>
    /// WriteCapturedPiece fills this as "colour-kind-square"; each write replaces the one before.
    /// </summary>
    public string captureData = string.Empty;
    public string checkedSquare = string.Empty;
    /// <summary>
    /// Undo and redo describe the moved piece here as "colour-kind-from-to", and the rook in
    /// historyCastleMove when the move was a castle.
    /// </summary>
    public string historyMove = string.Empty;
    public string historyCastleMove = string.Empty;
    /// <summary>
    /// Pieces recreated by undo or redo, named as "colour-kind-square"; restorePawnPiece names the
    /// pawn put back when a promotion is undone.
    /// </summary>
    public string restorePiece = string.Empty;
    public string restorePawnPiece = string.Empty;
    /// <summary>
    /// The undo, redo and promotion methods declare locals of the same name, so their assignments
    /// do not reach this field.
    /// </summary>
    public string promotedPiece = string.Empty;
    public bool isAgainstComputer;
    /// <summary>
    /// Count of the other side's replies after a move in a game with no computer side; it is 0 when
    /// there are none.
    /// </summary>
    public int possibleMoves;
    /// <summary>
    /// Score from GetBoardEvaluation for the position after such a move, taken from the mover's
    /// side.
    /// </summary>
    public int boardScore;
    /// <summary>
    /// Set when the short three-ply look-ahead after a move finds fewer than three moves at its
    /// third ply.
    /// </summary>
    public bool isToSurrender;
    public bool isLoaded;

    /// <summary>
    /// Rows 0, 1, 10 and 11 and columns 0 and 9 are 99 border cells, so a knight jump of 21 from
    /// any playing square stays inside the array and ray walks stop on 99. For example, e2 is 85
    /// and e8 is 25. Pawns are ±11..±18, knights ±21/±22, bishops ±31/±32, rooks ±41/±42, the queen
    /// ±80 and the king ±90. Kinds are told apart by magnitude: under 20 is a pawn, under 30 a
    /// knight, under 40 a bishop, under 50 a rook, under 90 a queen.
    /// </summary>
    private sbyte[] board = new sbyte[120]{99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 
                                           99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 
                                           99, -41, -21, -31, -80, -90, -32, -22, -42, 99, 
                                           99, -11, -12, -13, -14, -15, -16, -17, -18, 99, 
                                           99,  0,   0,   0,   0,   0,   0,   0,   0, 99, 
                                           99,  0,   0,   0,   0,   0,   0,   0,   0, 99,
                                           99,  0,   0,   0,   0,   0,   0,   0,   0, 99, 
                                           99,  0,   0,   0,   0,   0,   0,   0,   0, 99, 
                                           99,  11,  12,  13,  14,  15,  16,  17,  18, 99, 
                                           99,  41,  21,  31,  80,  90,  32,  22,  42, 99, 
                                           99,  99,  99,  99,  99,  99,  99,  99,  99, 99, 
                                           99,  99,  99,  99,  99,  99,  99,  99,  99, 99 
                                          };
    //Chess Pieces Moves
    private sbyte[] bishopMoves = new sbyte[4] { -11, -9, 9, 11 };
    /// <summary>
    /// Index offsets: ±1 moves one file, ±10 one rank, and ±9 and ±11 move along the diagonals. The
    /// order -1, 1, -10, 10 matters to IsPlayValidRook, which starts at entry 2 to try only the
    /// vertical steps.
    /// </summary>
    private sbyte[] rookMoves = new sbyte[4] { -1, 1, -10, 10 };
    /// <summary>
    /// The eight knight jumps; for example, -21 from b1 (92) reaches a3 (71).
    /// </summary>
    private sbyte[] knightMoves = new sbyte[8] { -21, -19, -12, -8, 8, 12, 19, 21 };
    /// <summary>
    /// Rank 8 is row 2, so black pawns move toward higher indices and white pawns toward lower
    /// ones. Each list holds the single push, the double push and the two diagonal captures.
    /// </summary>
    private sbyte[] blackPawnMoves = new sbyte[4] { 10, 20, 9, 11 };
    private sbyte[] whitePawnMoves = new sbyte[4] { -10, -20, -9, -11 };
    /// <summary>
    /// Directions for the queen and for king adjacency. IsPlayValidQueen needs the two horizontal
    /// steps first, because it skips them when the distance is 9 or more.
    /// </summary>
    private sbyte[] allMoves = new sbyte[8] { -1, 1, -11, -10, -9, 9, 10, 11 };
    /// <summary>
    /// The ±2 entries exist only for castling; GenerateMoveKing and IsPlayValidKing never treat
    /// them as ordinary king steps.
    /// </summary>
    private sbyte[] kingMoves = new sbyte[10] { -11, -10, -9, -2, -1, 1, 2, 9, 10, 11 };

    //Evaluation engine Score
    private sbyte[] pawnScore = new sbyte[64] { 100, 100, 100, 100, 100, 100, 100, 100, 
                                                 50,  50,  50,  50,  50,  50,  50,  50, 
                                                 10,  10,  20,  30,  30,  20,  10,  10, 
                                                  5,   5,  10,  25,  25,  10,   5,   5, 
                                                  0,   0,   0,  20,  20,   0,   0,   0, 
                                                  5,  -5, -10,   0,   0, -10,  -5,   5, 
                                                  5,  10,  10, -20, -20,  10,  10,   5, 
                                                  0,   0,   0,   0,   0,   0,   0,   0 };

    /// <summary>
    /// EvaluateBoard reads the piece-square tables at index 8 * (row - 2) + (file - 1), so entry 0
    /// is a8 for white; black reads 63 minus that index, which mirrors both rank and file. Example:
    /// a white knight on f3 (row 7, file 6) reads entry 8 * 5 + 5 = 45, which holds 10.
    /// </summary>
    private sbyte[] knightScore = new sbyte[64]{-50, -40, -30, -30, -30, -30, -40, -50,
                                                -40, -20,   0,   0,   0,   0, -20, -40,
                                                -30,   0,  10,  15,  15,  10,   0, -30,
                                                -30,   5,  15,  20,  20,  15,   5, -30,
                                                -30,   0,  15,  20,  20,  15,   0, -30,
                                                -30,   5,  10,  15,  15,  10,   5, -30,
                                                -40, -20,   0,   5,   5,   0, -20, -40,
                                                -50, -40, -30, -30, -30, -30, -40, -50};

    private sbyte[] bishopScore = new sbyte[64]{-20, -10, -10, -10, -10, -10, -10, -20,
                                                -10,   0,   0,   0,   0,   0,   0, -10,
                                                -10,   0,   5,  10,  10,   5,   0, -10,
                                                -10,   5,   5,  10,  10,   5,   5, -10,
                                                -10,   0,  10,  10,  10,  10,   0, -10,
                                                -10,  10,  10,  10,  10,  10,  10, -10, 
                                                -10,   5,   0,   0,   0,   0,   5, -10,
                                                -20, -10, -10, -10, -10, -10, -10, -20};
    private sbyte[] rookScore = new sbyte[64]{  0,   0,  0,   0,   0,   0,   0, 0,
                                                5,  10,  10,  10,  10,  10,  10,  5,
                                               -5,   0,  0,   0,   0,   0,   0, -5,
                                               -5,   0,  0,   0,   0,   0,   0, -5,
                                               -5,   0,  0,   0,   0,   0,   0, -5,
                                               -5,   0,  0,   0,   0,   0,   0, -5, 
                                               -5,   0,  0,   0,   0,   0,   0, -5, 
                                                0,   0,  0,   5,   5,   0,   0, 0};
    private sbyte[] queenScore = new sbyte[64]{-20, -10, -10,  -5,  -5, -10, -10, -20,   
                                               -10,   0,   0,   0,   0,   0,   0, -10,   
                                               -10,   0,   5,   5,   5,   5,   0, -10,   
                                                -5,   0,   5,   5,   5,   5,   0,  -5,   
                                                 0,   0,   5,   5,   5,   5,   0,  -5,   
                                               -10,   5,   5,   5,   5,   5,   0, -10,   
                                               -10,   0,   5,   0,   0,   0,   0, -10,   
                                               -20, -10, -10,  -5,  -5, -10, -10, -20 }; 
    /// <summary>
    /// Used for a side that still has eight or more pieces on the board, king and pawns included.
    /// </summary>
    private sbyte[] kingScore = new sbyte[64]{-30, -40, -40, -50, -50, -40, -40, -30,
                                              -30, -40, -40, -50, -50, -40, -40, -30,
                                              -30, -40, -40, -50, -50, -40, -40, -30,
                                              -30, -40, -40, -50, -50, -40, -40, -30,
                                              -20, -30, -30, -40, -40, -30, -30, -20,
                                              -10, -20, -20, -20, -20, -20, -20, -10,
                                               20,  20,   0,   0,   0,   0,  20,  20, 
                                               20,  30,  10,   0,   0,  10,  30,  20 };
    /// <summary>
    /// Replaces kingScore once a side has fewer than eight pieces; it rewards a central king.
    /// </summary>
    private sbyte[] kingEndScore = new sbyte[64]{-50, -40, -30, -20, -20, -30, -40, -50,
                                                 -30, -20, -10,   0,   0, -10, -20, -30,
                                                 -30, -10,  20,  30,  30,  20, -10, -30,
                                                 -30, -10,  30,  40,  40,  30, -10, -30,
                                                 -30, -10,  30,  40,  40,  30, -10, -30,
                                                 -30, -10,  20,  30,  30,  20, -10, -30,
                                                 -30, -30,   0,   0,   0,   0, -30, -30, 
                                                 -50, -30, -30, -30, -30, -30, -30, -50 };

    /// <summary>
    /// Castling rights by start square: [0] is the a-rook, [1] the king and [2] the h-rook, on a1,
    /// e1 and h1 for white and a8, e8 and h8 for black. A castle needs [1] together with the flag
    /// of the rook on that side.
    /// </summary>
    private bool[] wKingCastle = new bool[3] { true, true, true };
    private bool[] bKingCastle = new bool[3] { true, true, true };

    /// <summary>
    /// Per-file pawn tallies. EvaluatePawn adds 10 for each pawn during one EvaluateBoard call,
    /// EvaluateBoardPawns reads them, and ResetPawnCount zeroes them.
    /// </summary>
    private byte[] whitePawnCount = new byte[8];
    private byte[] blackPawnCount = new byte[8];

    /// <summary>
    /// Letters that mark a non-pawn piece in history strings; undo and redo test the captured and
    /// promoted letters against this set.
    /// </summary>
    private string pieceAbr = "RNBQK";

    public ChessClassicEngine()
    {
        InitMe();
    }

    /// <summary>
    /// Restores the start position and full castling rights, then lets InitMe reset the rest.
    /// myColor, isAgainstComputer and treeDepth keep their values.
    /// </summary>
    public void Restart()
    {
        board = new sbyte[120]{99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 
                               99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 
                               99, -41, -21, -31, -80, -90, -32, -22, -42, 99, 
                               99, -11, -12, -13, -14, -15, -16, -17, -18, 99, 
                               99,  0,   0,   0,   0,   0,   0,   0,   0, 99, 
                               99,  0,   0,   0,   0,   0,   0,   0,   0, 99,
                               99,  0,   0,   0,   0,   0,   0,   0,   0, 99, 
                               99,  0,   0,   0,   0,   0,   0,   0,   0, 99, 
                               99,  11,  12,  13,  14,  15,  16,  17,  18, 99, 
                               99,  41,  21,  31,  80,  90,  32,  22,  42, 99, 
                               99,  99,  99,  99,  99,  99,  99,  99,  99, 99, 
                               99,  99,  99,  99,  99,  99,  99,  99,  99, 99 
                              };
        wKingCastle = new bool[3] { true, true, true };
        bKingCastle = new bool[3] { true, true, true };
        InitMe();
    }

    private void InitMe()
    {
        // A new random source and a zero search count make the evaluation noise of the first
        // searches start again.
        rdm = new Random();
        numOfRandoms = 0;
        ClearMyMove();
        captureData = string.Empty;
        gameTurn = "white"; // always start as white
        if (myColor.Equals("computerWhite"))
            gameTurn = "computerWhite"; // always start as white
        internalTreeDepth = 0;
        idleMoveCounter = 0;
        isFinished = true;
        // A promoted piece gets its kind's base plus promotionID, counting down from 9, so it
        // takes a value that no start piece uses; the first white queen made this way is 89.
        promotionID = 9;
        defeated = false;
        inCheck = false;
        playerCheck = false;
        isStaleMate = false;
        // Kings are found with Array.IndexOf on these values, since each appears only once on a
        // board.
        bKing = -90;
        wKing = 90;
        passantSquare = 0;
        playerFrom = 0;
        playerTo = 0;
        playerPassant = false;
        isToSurrender = false;
        checkForCheck = false;
        isToSend = false;
        checkedSquare = string.Empty;
        iPromote = string.Empty;
        gameMove = null;
        historyMove = string.Empty;
        historyCastleMove = string.Empty;
        restorePiece = string.Empty;
        sanMove = string.Empty;
    }
    /// <summary>
    /// When either check flag is set, marks the king of the side to move. Through Contains, a
    /// "computerWhite" turn counts as white.
    /// </summary>
    public void CheckCheckState()
    {
        if (inCheck || playerCheck)
        {
            if (gameTurn.Contains("hite"))
                GetKingPosition(Array.IndexOf(board, wKing));
            else
                GetKingPosition(Array.IndexOf(board, bKing));
            checkedSquare = kingPosition;
        }
    }
    #region UpdateMove
    /// <summary>
    /// Takes square names such as "e2" and "e4" and runs UpdateMoveInternal with "e2-e4" on a new
    /// worker thread. isToSend becomes the opposite of wasSent, and strPromotion replaces iPromote
    /// only when it is not null.
    /// </summary>
    public void PutMove(string strFrom, string strTo, string strPromotion, bool wasSent)
    {
        ClearMyMove();
        isToSend = !wasSent;
        if (strPromotion != null)
            iPromote = strPromotion;
        moveFrom = strFrom;
        moveTo = strTo;
        isFinished = false;
        // Any running worker is aborted first, because both threads would write the same board and
        // scratch fields.
        if (evalThread != null)
            evalThread.Abort();
        evalThread = new Thread(UpdateMoveInternal);
        evalThread.Start(strFrom + '-' + strTo);
    }

    /// <summary>
    /// Does the same as PutMove for a single "from-to" string. It leaves isToSend and iPromote
    /// unchanged, and ClearMyMove leaves moveFrom and moveTo empty.
    /// </summary>
    public void UpdateMove(string playerMove)
    {
        ClearMyMove();
        isFinished = false;
        if (evalThread != null)
            evalThread.Abort();
        evalThread = new Thread(UpdateMoveInternal);
        evalThread.Start(playerMove);
    }

    /// <summary>
    /// Applies one "from-to" move to the real board and fills gameMove with y/n flags and letters:
    /// [0] piece letter, [1] from, [2] to, [3] captured letter or "n", [4] en passant, [5] check,
    /// [6] mate, [7] stalemate or draw, [8] promotion pending, [9] move complete. It also builds
    /// sanMove, updates castling rights, the idle counter and the en passant square, then studies
    /// the other side's replies. The turn passes unless the game ended or a pawn waits for
    /// promotion.
    /// </summary>
    public void UpdateMoveInternal(object playerMove)
    {
        disambiguationList = new List<sbyte>();
        gameMove = new string[10];
        captureData = string.Empty;
        isPromotion = false;
        checkedSquare = string.Empty;

        // Must be at least 3 so that the three-ply look-ahead below can generate moves at level 3.
        internalTreeDepth = 4;
        updateMovement = playerMove.ToString().Split('-');
        // Square names become indices by joining strings: for "e2", (10 - 2) = 8 and 'e' - 96 = 5
        // join as "85". An empty from square ends the call without changing anything.
        playerFrom = Convert.ToSByte((10 - (int)Char.GetNumericValue(updateMovement[0], 1)) + (updateMovement[0][0] - 96).ToString());
        if (board[playerFrom] == 0)
        {
            isFinished = true;
            return;
        }
        playerTo = Convert.ToSByte((10 - (int)Char.GetNumericValue(updateMovement[1], 1)) + (updateMovement[1][0] - 96).ToString());
        gameMove[0] = GetPieceInitial(board[playerFrom]);
        sanMove = gameMove[0];
        gameMove[1] = updateMovement[0];
        gameMove[2] = updateMovement[1];
        // With no computer side set, myColor becomes the side opposite the mover, so level-one
        // generation with isMyTurn false lists the mover's own moves for disambiguation. After
        // disambiguation it is emptied again unless isAgainstComputer is set.
        if (myColor.Equals(string.Empty))
        {
            myColor = board[playerFrom] > 0 ? "computerBlack" : "computerWhite";
        }

        // A parentless root makes UpdateBoardState replay nothing, so the children are moves on
        // the current board.
        rootNode = new TreeNode();
        rootNode.IsCheckNode = inCheck;
        rootNode.MoveTo = 0;
        rootNode.MoveFrom = 0;
        GenerateMoveBranchesFromLevel(1, false, rootNode);

        // Collects other moves of the same kind to the same square. Abs(value) / 10 groups the
        // kinds: pawns 1, knights 2, bishops 3, rooks 4, every queen 8, the king 9.
        for (nodeI = 0; nodeI < rootNode.Children.Count; nodeI++)
        {
            if ((rootNode.Children[nodeI].MoveTo == playerTo) && (rootNode.Children[nodeI].MoveFrom != playerFrom) && ((Math.Abs(board[rootNode.Children[nodeI].MoveFrom]) / 10) == (Math.Abs(board[playerFrom]) / 10)))
            {
                disambiguationList.Add(rootNode.Children[nodeI].MoveFrom);
            }
        }
        // Adds the from file when no rival shares it, otherwise the rank when no rival shares
        // that, otherwise the whole from square. For example, knights on b1 and f1 that can both
        // reach d2 give "Nbd2".
        if (disambiguationList.Count > 0)
        {
            //Check File
            isFileUnique = true;
            for (nodeI = 0; nodeI < disambiguationList.Count; nodeI++)
            {
                if ((playerFrom % 10) == (disambiguationList[nodeI] % 10))
                {
                    isFileUnique = false;
                    break;
                }
            }
            //Check Rank
            if (isFileUnique)
            {
                sanMove += updateMovement[0][0].ToString();
            }
            else
            {
                isRankUnique = true;
                for (nodeI = 0; nodeI < disambiguationList.Count; nodeI++)
                {
                    if ((playerFrom / 10) == (disambiguationList[nodeI] / 10))
                    {
                        isRankUnique = false;
                        break;
                    }
                }
                if (isRankUnique)
                {
                    sanMove += updateMovement[0][1].ToString();
                }
                else
                {
                    sanMove += updateMovement[0];
                }
            }
        }

        //write-consume the move
        if (!isAgainstComputer)
            myColor = string.Empty; // not a computer player
        //update king moves
        if (playerFrom == 91)
        {
            // A move from a king or rook start square clears that flag for good;
            // UpdateMoveInternal never sets one back.
            wKingCastle[0] = false;
        }
        else if (playerFrom == 95)
        {
            wKingCastle[1] = false;
        }
        else if (playerFrom == 98)
        {
            wKingCastle[2] = false;
        }
        else if (playerFrom == 21)
        {
            bKingCastle[0] = false;
        }
        else if (playerFrom == 25)
        {
            bKingCastle[1] = false;
        }
        else if (playerFrom == 28)
        {
            bKingCastle[2] = false;
        }
        // Counts half-moves since the last capture or pawn move; both reset it below, and IsDraw
        // calls 100 a draw.
        idleMoveCounter++;
        if (board[playerTo] != 0)
        {
            WriteCapturedPiece(board[playerTo], playerTo);
            idleMoveCounter = 0;
            // For a capture, a sanMove that still begins with "P" is rewritten as the from file
            // plus "x", so a pawn capture reads like "exd5".
            gameMove[3] = GetPieceInitial(board[playerTo]);
            if (sanMove[0] == 'P')
                sanMove = updateMovement[0][0] + "x";
            else
                sanMove += "x";
        }
        else
            gameMove[3] = "n";
        sanMove += updateMovement[1];
        board[playerTo] = board[playerFrom];
        board[playerFrom] = 0;

        // This runs after the move, so board[playerTo] is the mover, and a pawn move resets the
        // idle count.
        if ((board[playerTo] != 0) && (Math.Abs(board[playerTo]) < 20))
            idleMoveCounter = 0;

        // A two-file king move from a start square carries the rook too; e1 to c1 (95 to 93) moves
        // the a1 rook (91) to d1 (94).
        if ((playerFrom == 95) && (playerTo == 93))
        {
            castleFrom = "a1";
            castleTo = "d1";
            board[94] = board[91];
            board[91] = 0;
            sanMove = "O-O-O";
        }
        else if ((playerFrom == 95) && (playerTo == 97))
        {
            castleFrom = "h1";
            castleTo = "f1";
            board[96] = board[98];
            board[98] = 0;
            sanMove = "O-O";
        }
        else if ((playerFrom == 25) && (playerTo == 23))
        {
            castleFrom = "a8";
            castleTo = "d8";
            board[24] = board[21];
            board[21] = 0;
            sanMove = "O-O-O";
        }
        else if ((playerFrom == 25) && (playerTo == 27))
        {
            castleFrom = "h8";
            castleTo = "f8";
            board[26] = board[28];
            board[28] = 0;
            sanMove = "O-O";
        }

        // Here playerPassant and passantSquare still describe the previous move, a double step
        // ending on passantSquare. If a pawn of the other colour lands directly behind that pawn,
        // the pawn is removed. Example: after black plays d7-d5 (passantSquare 54), a white pawn
        // moving from e5 to d6 (44) has 44 + 10 = 54, so the d5 pawn is taken.
        if (playerPassant)
        {
            if ((board[playerTo] > 10) && (board[playerTo] < 20) && (passantSquare == playerTo + 10)
                 && (board[passantSquare] < -10) && (board[passantSquare] > -20))
            {
                WriteCapturedPiece(board[passantSquare], passantSquare);
                idleMoveCounter = 0;
                board[passantSquare] = 0;
                gameMove[4] = "y";
                gameMove[3] = "P";
                sanMove = updateMovement[0][0] + "x" + updateMovement[1];
            }
            else if ((board[playerTo] < -10) && (board[playerTo] > -20) && (passantSquare == playerTo - 10)
                     && (board[passantSquare] > 10) && (board[passantSquare] < 20))
            {
                WriteCapturedPiece(board[passantSquare], passantSquare);
                idleMoveCounter = 0;
                board[passantSquare] = 0;
                gameMove[4] = "y";
                gameMove[3] = "P";
                sanMove = updateMovement[0][0] + "x" + updateMovement[1];
            }
            else
            {
                gameMove[4] = "n";
            }
        }
        else
        {
            gameMove[4] = "n";
        }

        // Now set for the next move: a pawn that moved 20 cells and landed on rank 4 (indices
        // 60..69, white) or rank 5 (50..59, black). For example, e2-e4 is 85 to 65, and 65 % 60 =
        // 5.
        playerPassant = ((Math.Abs(playerTo - playerFrom) == 20)
                         && ((board[playerTo] > 10) && (board[playerTo] < 20) && (playerTo % 60 < 10)
                             || (board[playerTo] < -10) && (board[playerTo] > -20) && (playerTo % 50 < 10)));
        if (playerPassant)
        {
            passantSquare = playerTo;
        }
        else
        {
            passantSquare = 0;
        }

        // A black mover (value below 0) may have checked the white king, and a white mover the
        // black king.
        if (board[playerTo] < 0)
            inCheck = IsCheckMove(ref board, Array.IndexOf(board, wKing));
        else
            inCheck = IsCheckMove(ref board, Array.IndexOf(board, bKing));

        // With a computer side, the computer's replies are listed with isMyTurn true; if there are
        // none, defeated is set, and gameMove[6] reports mate only when the king is also in check.
        if (!myColor.Equals(string.Empty))
        {
            if (inCheck)
            {
                if (board[playerTo] < 0)
                    GetKingPosition(Array.IndexOf(board, wKing));
                else
                    GetKingPosition(Array.IndexOf(board, bKing));
                checkedSquare = kingPosition;
            }
            gameMove[5] = inCheck ? "y" : "n";
            // passantSquare goes into the same constructor slot that GenerateMovePawn fills with a
            // double-step square, so the replies can include an en passant capture of the pawn
            // that just moved.
            rootNode = new TreeNode(null, 0, 0, 0, passantSquare, false, false);
            rootNode.IsCheckNode = inCheck;
            rootNode.MoveTo = 0;
            rootNode.MoveFrom = 0;
            GenerateMoveBranchesFromLevel(1, true, rootNode);
            if (rootNode.Children.Count == 0)
            {
                defeated = true;
            }
            gameMove[6] = (inCheck && defeated) ? "y" : "n";
        }

        playerCheck = false;
        possibleMoves = 0;
        // With no computer side, the engine still counts and scores the other side's replies for
        // the caller. myColor is set for the mover only until this block ends.
        if (myColor.Equals(string.Empty))
        {
            playerCheck = inCheck;
            boardScore = 0;
            isToSurrender = false;
            checkForCheck = true;
            // Holds the smallest reply count seen at the third ply. The start value 10 means
            // nothing was searched, so only a searched position can fall below 3.
            int numberOfPlays = 10;
            // The mover stands in for the computer, so level 1 lists the other side's replies.
            myColor = board[playerTo] < 0 ? "computerBlack" : "computerWhite";
            if (inCheck)
            {
                if (board[playerTo] < 0)
                {
                    myColor = "computerBlack";
                    GetKingPosition(Array.IndexOf(board, wKing));
                }
                else
                {
                    myColor = "computerWhite";
                    GetKingPosition(Array.IndexOf(board, bKing));
                }
                checkedSquare = kingPosition;
            }
            gameMove[5] = inCheck ? "y" : "n";
            rootNode = new TreeNode(null, 0, 0, 0, passantSquare, false, false);
            rootNode.IsCheckNode = inCheck;
            rootNode.MoveTo = 0;
            rootNode.MoveFrom = 0;
            GenerateMoveBranchesFromLevel(1, false, rootNode);
            if (rootNode.Children.Count == 0)
            {
                defeated = true;
            }
            else
            {
                possibleMoves = rootNode.Children.Count;
                //Defeat check
                if (possibleMoves <= 3)
                {
                    for (nodeI = 0; nodeI < rootNode.Children.Count; nodeI++)
                    {
                        GenerateMoveBranchesFromLevel(2, true, rootNode.Children[nodeI]);
                        for (nodeJ = 0; nodeJ < rootNode.Children[nodeI].Children.Count; nodeJ++)
                        {
                            GenerateMoveBranchesFromLevel(3, false, rootNode.Children[nodeI].Children[nodeJ]);
                            if (numberOfPlays > rootNode.Children[nodeI].Children[nodeJ].Children.Count)
                            {
                                numberOfPlays = rootNode.Children[nodeI].Children[nodeJ].Children.Count;
                            }
                            rootNode.Children[nodeI].Children[nodeJ].Children.Clear();
                        }
                        rootNode.Children[nodeI].Children.Clear();
                    }
                }
                rootNode.Children.Clear();
                // Scored from myColor's side, which is the mover's, including the random noise
                // EvaluateBoard adds while numOfRandoms is below 8.
                boardScore = GetBoardEvaluation();
                isToSurrender = numberOfPlays < 3;
                // The other side has at least one reply here, so defeated is cleared.
                defeated = false;
            }
            gameMove[6] = (inCheck && defeated) ? "y" : "n";
            checkForCheck = false;
            myColor = string.Empty;
        }
        // Counts a side with no moves and not in check as stalemated, and the idle-move draw
        // counts too.
        isStaleMate = (defeated && !inCheck) || IsDraw();
        gameMove[7] = isStaleMate ? "y" : "n";
        if (!isStaleMate && !defeated)
        {
            // A pawn on row 9 or row 2 (index above 90 or below 30) waits for PromotePlayerPawn;
            // until then the turn stays with the mover.
            isPromotion = (Math.Abs(board[playerTo]) < 20) && ((playerTo > 90) || (playerTo < 30));

            if (!isPromotion)
            {
                // With no computer side the turn simply alternates between "white" and "black".
                // With a computer side a plain colour is followed by the computer's colour and
                // back: "white" leads to "computerBlack", and "computerWhite" leads to "black".
                if (gameTurn.Contains("hite"))
                {
                    if (myColor.Equals(string.Empty))
                    {
                        gameTurn = "black"; // turn for the next player ("name")
                    }
                    else
                    {
                        gameTurn = gameTurn.Contains("computer")?"black":"computerBlack";
                    }
                }
                else if (gameTurn.Contains("lack"))
                {
                    if (myColor.Equals(string.Empty))
                    {
                        gameTurn = "white"; // turn for the next player
                    }
                    else 
                    {                        
                        gameTurn = gameTurn.Contains("computer")?"white":"computerWhite";
                    }
                }
            }
        }
        // gameMove[9] is "n" only while a promotion choice is still pending.
        gameMove[8] = isPromotion ? "y" : "n";
        gameMove[9] = isPromotion ? "n" : "y";

        // The tree is dropped before isFinished is set, so a caller waiting on isFinished finds
        // gameMove and the flags complete.
        rootNode = null;
        isFinished = true;
    }

    /// <summary>
    /// Runs PromotePlayerPawnInternal on a new worker thread with a string such as "e8-queen",
    /// after aborting any running worker.
    /// </summary>
    public void PromotePlayerPawn(string promotion)
    {
        ClearMyMove();
        isFinished = false;
        if (evalThread != null)
            evalThread.Abort();
        evalThread = new Thread(PromotePlayerPawnInternal);
        evalThread.Start(promotion);
    }

    /// <summary>
    /// Replaces the pawn on the named square with the chosen piece, then repeats
    /// UpdateMoveInternal's check, defeat and surrender steps for the new position. Any name other
    /// than queen, knight or bishop gives a rook. It writes into the gameMove array made by the
    /// last UpdateMoveInternal call, so that call must come first.
    /// </summary>
    public void PromotePlayerPawnInternal(object promotion)
    {
        updateMovement = promotion.ToString().Split('-');
        internalTreeDepth = 4;

        sbyte promotedPos;
        sbyte promotedPiece = 0;
        promotedPos = Convert.ToSByte((10 - (int)Char.GetNumericValue(updateMovement[0], 1)) + (updateMovement[0][0] - 96).ToString());
        if (updateMovement[1] == "queen")
        {
            gameMove[8] = "Q";
            // The promoted value keeps the pawn's sign, so a black pawn becomes -80 - promotionID,
            // and promotionID then drops by one.
            if (board[promotedPos] > 0)
                promotedPiece = (sbyte)(80 + promotionID--);
            else
                promotedPiece = (sbyte)(-80 - promotionID--);
        }
        else if (updateMovement[1] == "knight")
        {
            gameMove[8] = "N";
            if (board[promotedPos] > 0)
                promotedPiece = (sbyte)(20 + promotionID--);
            else
                promotedPiece = (sbyte)(-20 - promotionID--);
        }
        else if (updateMovement[1] == "bishop")
        {
            gameMove[8] = "B";
            if (board[promotedPos] > 0)
                promotedPiece = (sbyte)(30 + promotionID--);
            else
                promotedPiece = (sbyte)(-30 - promotionID--);
        }
        else
        {
            gameMove[8] = "R";
            if (board[promotedPos] > 0)
                promotedPiece = (sbyte)(40 + promotionID--);
            else
                promotedPiece = (sbyte)(-40 - promotionID--);
        }
        board[promotedPos] = promotedPiece;
        // A black promoted piece may check the white king, and a white one the black king.
        inCheck = IsCheckMove(ref board, Array.IndexOf(board,(promotedPiece < 0) ? wKing : bKing));

        if (!myColor.Equals(string.Empty))
        {
            if (inCheck)
            {
                if (promotedPiece < 0)
                    GetKingPosition(Array.IndexOf(board, wKing));
                else
                    GetKingPosition(Array.IndexOf(board, bKing));
                checkedSquare = kingPosition;
            }
            gameMove[5] = inCheck ? "y" : "n";
            rootNode = new TreeNode();
            rootNode.IsCheckNode = inCheck;
            rootNode.MoveTo = 0;
            rootNode.MoveFrom = 0;
            GenerateMoveBranchesFromLevel(1, true, rootNode);
            // defeated is cleared before the count of the computer's replies decides it again.
            defeated = false;
            if (rootNode.Children.Count == 0)
            {
                defeated = true;
            }
            gameMove[6] = (inCheck && defeated) ? "y" : "n";
        }

        playerCheck = false;
        possibleMoves = 0;
        if (myColor.Equals(string.Empty))
        {
            playerCheck = inCheck;
            isToSurrender = false;
            checkForCheck = true;
            int numberOfPlays = 10;
            myColor = board[promotedPos] < 0 ? "computerBlack" : "computerWhite";
            if (inCheck)
            {
                if (board[promotedPos] < 0)
                {
                    myColor = "computerBlack";
                    GetKingPosition(Array.IndexOf(board, wKing));
                }
                else
                {
                    myColor = "computerWhite";
                    GetKingPosition(Array.IndexOf(board, bKing));
                }
                checkedSquare = kingPosition;
            }
            gameMove[5] = inCheck ? "y" : "n";
            rootNode = new TreeNode();
            rootNode.IsCheckNode = inCheck;
            rootNode.MoveTo = 0;
            rootNode.MoveFrom = 0;
            GenerateMoveBranchesFromLevel(1, false, rootNode);
            if (rootNode.Children.Count == 0)
            {
                defeated = true;
            }
            else
            {
                possibleMoves = rootNode.Children.Count;
                if (possibleMoves <= 3)
                {
                    for (nodeI = 0; nodeI < rootNode.Children.Count; nodeI++)
                    {
                        GenerateMoveBranchesFromLevel(2, true, rootNode.Children[nodeI]);
                        for (nodeJ = 0; nodeJ < rootNode.Children[nodeI].Children.Count; nodeJ++)
                        {
                            GenerateMoveBranchesFromLevel(3, false, rootNode.Children[nodeI].Children[nodeJ]);
                            if (numberOfPlays > rootNode.Children[nodeI].Children[nodeJ].Children.Count)
                            {
                                numberOfPlays = rootNode.Children[nodeI].Children[nodeJ].Children.Count;
                            }
                            rootNode.Children[nodeI].Children[nodeJ].Children.Clear();
                        }
                        rootNode.Children[nodeI].Children.Clear();
                    }
                }
                rootNode.Children.Clear();
                boardScore = GetBoardEvaluation();
                isToSurrender = numberOfPlays < 3;
            }
            gameMove[6] = (inCheck && defeated) ? "y" : "n";
            checkForCheck = false;
            myColor = string.Empty;
        }
        isStaleMate = (defeated && !inCheck) || IsDraw();
        gameMove[7] = isStaleMate ? "y" : "n";
        // If the game goes on and the turn string equals myColor, the computer's answer is
        // searched on this same thread; GetBestMove then sets isFinished itself.
        if (!isStaleMate && !defeated && gameTurn.Equals(myColor))
        { // call computer "promotion"
            GetBestMove();
        }
        else
        {
            isFinished = true;
        }
        // The promotion is no longer pending, so the move is reported complete.
        gameMove[9] = "y";
        rootNode = null;
        if (!isStaleMate && !defeated)
        {
            // playerTo still names the square of the move UpdateMoveInternal handled. If that
            // square no longer holds a pawn, isPromotion is false and the turn passes.
            isPromotion = (Math.Abs(board[playerTo]) < 20) && ((playerTo > 90) || (playerTo < 30));

            if (!isPromotion)
            {
                if (gameTurn.Contains("hite"))
                {
                    if (myColor.Equals(string.Empty))
                    {
                        gameTurn = "black"; // turn for the next player ("name")
                    }
                    else
                    {
                        gameTurn = gameTurn.Contains("computer")?"black":"computerBlack";
                    }
                }
                else if (gameTurn.Contains("lack"))
                {
                    if (myColor.Equals(string.Empty))
                    {
                        gameTurn = "white"; // turn for the next player
                    }
                    else
                    {
                        gameTurn = gameTurn.Contains("computer")?"white":"computerWhite";
                    }
                }
            }
        }
        isFinished = true;
    }
    #endregion

    #region computerTriggered
    /// <summary>
    /// Starts the computer's search at depth treeDepth on a worker thread. The returned true only
    /// says the thread was started.
    /// </summary>
    public bool CalculateMyMove()
    {
        internalTreeDepth = treeDepth;
        isFinished = false;
        if (evalThread != null)
            evalThread.Abort();
        evalThread = new Thread(GetBestMove);
        evalThread.Start();
        return true;
    }

    /// <summary>
    /// Searches myColor's moves with AlphaBeta and plays the first root child whose value equals
    /// the result, or a random child if none does. It writes myGameMove in gameMove's layout and
    /// updates castling rights, en passant, the idle count and check. A pawn that reaches the last
    /// rank becomes a queen. It then lists the opponent's replies to set defeated. If the root had
    /// no moves, AlphaBeta has set defeated and nothing is played.
    /// </summary>
    private void GetBestMove()
    {
        // Counts searches. EvaluateBoard adds noise from -50 to 49 only while this is below 8, so
        // the first seven searches can differ between games.
        numOfRandoms++;
        disambiguationList = new List<sbyte>();
        int alpha = -1000000;
        int beta = 1000000;
        iPromote = string.Empty;
        myGameMove = new string[10];
        rootNode = new TreeNode(null, 0, 0, 0, passantSquare, false, inCheck);
        // Level 1 with isMax false generates myColor's moves and takes the highest value over
        // them.
        bestPlay = AlphaBeta(alpha, beta, 1, false, rootNode);
        if (!defeated)
        {
            TreeNode playerMove = null;
            // Root children hold the values AlphaBeta gave them, so among equal values the move
            // generated first is played.
            foreach (TreeNode move in rootNode.Children)
            {
                if (move.NodeValue == bestPlay)
                {
                    playerMove = move;
                    break;
                }
            }
            if (playerMove == null)
            {
                // Used when no root child holds exactly the returned value; a child cut off during
                // the search holds the bound, not its own score.
                playerMove = rootNode.Children[rdm.Next(0, rootNode.Children.Count)];
            }

            if (playerMove != null)
            {
                idleMoveCounter++;
                checkedSquare = string.Empty;
                // Captures are recorded before the board changes, while MoveTo still holds the
                // taken piece.
                if (board[playerMove.MoveTo] != 0)
                {
                    WriteCapturedPiece(board[playerMove.MoveTo], playerMove.MoveTo);
                    idleMoveCounter = 0;
                    myGameMove[3] = GetPieceInitial(board[playerMove.MoveTo]);
                }
                else
                    myGameMove[3] = "n";
                GetMoveToPlay(playerMove.MoveFrom, playerMove.MoveTo, playerMove.CastleFrom, playerMove.CastleTo);
                // Read before UpdateBoardState moves the piece, so MoveFrom still holds it.
                myGameMove[0] = GetPieceInitial(board[playerMove.MoveFrom]);
                sanMove = myGameMove[0];
                myGameMove[1] = moveFrom;
                myGameMove[2] = moveTo;
                myGameMove[4] = "n";
                
                // Uses the same file-then-rank disambiguation as UpdateMoveInternal, this time
                // over the computer's own root moves.
                for (nodeI = 0; nodeI < rootNode.Children.Count; nodeI++)
                {
                    if ((rootNode.Children[nodeI].MoveTo == playerMove.MoveTo) && (rootNode.Children[nodeI].MoveFrom != playerMove.MoveFrom) && ((Math.Abs(board[rootNode.Children[nodeI].MoveFrom]) / 10) == (Math.Abs(board[playerMove.MoveFrom]) / 10)))
                    {
                        disambiguationList.Add(rootNode.Children[nodeI].MoveFrom);
                    }
                }
                if (disambiguationList.Count > 0)
                {
                    //Check File
                    isFileUnique = true;
                    for (nodeI = 0; nodeI < disambiguationList.Count; nodeI++)
                    {
                        if ((playerMove.MoveFrom % 10) == (disambiguationList[nodeI] % 10))
                        {
                            isFileUnique = false;
                            break;
                        }
                    }
                    //Check Rank
                    if (isFileUnique)
                    {
                        sanMove += moveFrom[0].ToString();
                    }
                    else
                    {
                        isRankUnique = true;
                        for (nodeI = 0; nodeI < disambiguationList.Count; nodeI++)
                        {
                            if ((playerMove.MoveFrom / 10) == (disambiguationList[nodeI] / 10))
                            {
                                isRankUnique = false;
                                break;
                            }
                        }
                        if (isRankUnique)
                        {
                            sanMove += moveFrom[1].ToString();
                        }
                        else
                        {
                            sanMove += moveFrom;
                        }
                    }
                }
                if (myGameMove[3] != "n")
                    sanMove += "x";
                sanMove += moveTo;
                // Replays the chosen node onto the real board, including the rook for castling and
                // the pawn taken en passant.
                UpdateBoardState(ref board, playerMove);

                // As in UpdateMoveInternal, an en passant capture is recorded. The pawn it takes,
                // of the capturer's opposite colour, is already off the board.
                if (playerPassant)
                {
                    if ((board[playerMove.MoveTo] > 10) && (board[playerMove.MoveTo] < 20) && playerMove.IsPassantCapture)
                    {
                        WriteCapturedPiece((sbyte)-board[playerMove.MoveTo], playerMove.MoveTo + 10);
                        idleMoveCounter = 0;
                        board[playerMove.MoveTo + 10] = 0;
                        myGameMove[4] = "y";
                        sanMove = moveFrom[0] + "x" + moveTo;
                    }
                    else if ((board[playerMove.MoveTo] < -10) && (board[playerMove.MoveTo] > -20) 
                             && playerMove.IsPassantCapture)
                    {
                        WriteCapturedPiece((sbyte)-board[playerMove.MoveTo], playerMove.MoveTo - 10);
                        idleMoveCounter = 0;
                        board[playerMove.MoveTo - 10] = 0;
                        myGameMove[4] = "y";
                        sanMove = moveFrom[0]  + "x" + moveTo;
                    }
                }
                // After the move MoveTo holds the mover, so a pawn move resets the idle count.
                if (board[playerMove.MoveTo] != 0 && Math.Abs(board[playerMove.MoveTo]) < 20)
                    idleMoveCounter = 0;
                // A child's SqPassant is non-zero only for a double pawn step and then equals its
                // destination, which becomes passantSquare for the opponent's reply.
                playerPassant = playerMove.SqPassant != 0;
                if (playerPassant)
                {
                    passantSquare = playerMove.MoveTo;
                }
                else
                {
                    passantSquare = 0;
                }

                myGameMove[8] = "n";
                // A pawn reaching row 9 or row 2 becomes a queen, the only piece chosen here. Row
                // 2 is tested as below 29, which covers 21..28.
                if ((Math.Abs(board[playerMove.MoveTo]) < 20) &&
                    ((playerMove.MoveTo > 90) || (playerMove.MoveTo < 29)))
                {
                    if (myColor.Equals("computerBlack"))
                    {
                        board[playerMove.MoveTo] = (sbyte)(-80 - promotionID--);
                    }
                    else
                    {
                        board[playerMove.MoveTo] = (sbyte)(80 + promotionID--);
                    }
                    iPromote = "queen";
                    myGameMove[8] = "Q";
                    sanMove += "=Q";
                }
                // The moved piece's sign decides which king to test; a black mover tests the white
                // king.
                playerCheck = IsCheckMove(ref board, Array.IndexOf(board, (board[playerMove.MoveTo] < 0) ? wKing : bKing));

                if (playerCheck)
                {
                    GetKingPosition(Array.IndexOf(board, (myColor.Equals("computerBlack") ? wKing : bKing)));
                    checkedSquare = kingPosition;
                }
                // The played node serves as a new root. Its children are cleared and its and its
                // parent's from and to are set to 0, so replaying it onto a clone does not move
                // the piece again, since the piece already stands on the real board. Level-one
                // generation with isMyTurn false then lists the opponent's replies.
                playerMove.Children.Clear();
                playerMove.IsCheckNode = playerCheck;
                playerMove.ParentNode.MoveFrom = 0;
                playerMove.ParentNode.MoveTo = 0;
                playerMove.MoveTo = 0;
                playerMove.MoveFrom = 0;
                GenerateMoveBranchesFromLevel(1, false, playerMove);
                if (playerMove.Children.Count == 0)
                {
                    defeated = true;
                }

                myGameMove[5] = playerCheck ? "y" : "n";
                myGameMove[6] = (playerCheck && defeated) ? "y" : "n";
            }

            playerMove = null;
        }
        rootNode = null;
        // An opponent with no replies who is not in check is stalemated; the idle-move draw counts
        // as well.
        isStaleMate = (defeated && !playerCheck) || IsDraw();
        myGameMove[7] = isStaleMate ? "y" : "n";
        if (!isStaleMate && !defeated)
        {
            // After "computerWhite" the turn becomes "black", and after anything else "white".
            gameTurn = gameTurn.Equals("computerWhite") ? "black" : "white";
        }
        isFinished = true;
        myGameMove[9] = "y";
    }

    /// <summary>
    /// Fail-hard alpha-beta. Nodes with isMax false are the computer's and raise alpha; nodes with
    /// isMax true are the opponent's and lower beta. A node at internalTreeDepth is scored by
    /// EvaluateBoard from myColor's side. Children are generated on entry and kept in
    /// node.Children, so GetBestMove can read each root child's NodeValue. Example: at depth 4 the
    /// root's children are level 1 and nodes at level 4 are scored.
    /// </summary>
    private int AlphaBeta(int alpha, int beta, byte level, bool isMax, TreeNode node)
    {
        if (node.Level >= internalTreeDepth || node.IsTerminalNode)
        {
            EvaluateBoard(node);
            return node.NodeValue;
        }
        // Generates moves for the computer when isMax is false and for the opponent when it is
        // true.
        GenerateMoveBranchesFromLevel(level, !isMax, node);
        int bestVal = 0;
        // If the computer has no moves at the root, defeated is set and 0 is returned. A deeper
        // node with no moves skips the loop and returns the bound it was given.
        if (node.Children.Count == 0 && level == 1)
        {
            defeated = true;
            return 0;
        }
        foreach (TreeNode child in node.Children)
        {
            alphaBetaTmp = AlphaBeta(alpha, beta, (byte)(level + 1), !isMax, child);
            if (isMax)
            {
                // Opponent node: beta falls to the lowest child value, and once it reaches alpha
                // the remaining children cannot change the result, so the cut-off child takes
                // alpha as its value.
                beta = Math.Min(beta, alphaBetaTmp);
                if (beta <= alpha)
                {
                    child.NodeValue = alpha;
                    return alpha;
                }
            }
            else
            {
                // Computer node: alpha rises to the highest child value, and the search stops once
                // it reaches beta.
                alpha = Math.Max(alpha, alphaBetaTmp);
                if (beta <= alpha)
                {
                    child.NodeValue = beta;
                    return beta;
                }
            }
        }
        if (isMax)
        {
            bestVal = beta;
        }
        else
        {
            bestVal = alpha;
        }
        node.NodeValue = bestVal;
        return bestVal;
    }
    #endregion
    /// <summary>
    /// Sets kingPosition to the name of the square at the index given.
    /// </summary>
    public void GetKingPosition(int kingPos)
    {
        // Example: 95 gives 'e' (96 + 5) and rank 10 - 9 = 1, so "e1".
        kingPosition = (char)(96 + kingPos % 10) + (10 - kingPos / 10).ToString();
    }

    #region Move Generation
    /// <summary>
    /// Generates children boards for a given moving player
    /// </summary>
    private void GenerateMoveBranchesFromLevel(byte level, bool isMyTurn, TreeNode node)
    {
        // Does nothing beyond internalTreeDepth. Otherwise it adds one child to node for each
        // generated move of myColor's pieces (isMyTurn) or of the other side's pieces.
        if (level <= internalTreeDepth)
        {
            // A clone keeps the real board untouched, and replaying the path from the root gives
            // the position at node.
            boardState = (sbyte[])board.Clone();
            UpdateBoardState(ref boardState, node);
            if (myColor.Equals("computerBlack"))
            {
                // The piece lists hold values, not squares. Each generator finds its square with
                // Array.IndexOf, which works because every value on the board is distinct.
                myPieces = Array.FindAll(boardState, BlackPieceCollection);
                playerPieces = Array.FindAll(boardState, WhitePieceCollection);
            }
            else
            {
                myPieces = Array.FindAll(boardState, WhitePieceCollection);
                playerPieces = Array.FindAll(boardState, BlackPieceCollection);
            }
            if (isMyTurn)
            {
                // pieceIter is a field. Generation finishes before AlphaBeta descends into the
                // children, so the recursion does not disturb it.
                for (pieceIter = 0; pieceIter < myPieces.Length; pieceIter++)
                {
                    GenerateChildren(myPieces[pieceIter], level, boardState, isMyTurn, node);
                }
            }
            else
            {
                for (pieceIter = 0; pieceIter < playerPieces.Length; pieceIter++)
                {
                    GenerateChildren(playerPieces[pieceIter], level, boardState, isMyTurn, node);
                }
            }
        }
    }

    /// <summary>
    /// Dispatches on magnitude: a queen of 80..89 fails the first four tests and reaches
    /// GenerateMoveQueen, and 90 falls through to the king. Every generator returns true, and the
    /// value is not read.
    /// </summary>
    private bool GenerateChildren(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        if ((Math.Abs(piece) - 10) < 10)
        {
            return (GenerateMovePawn(piece, level, boardState, isMyTurn, node));
        }
        if ((Math.Abs(piece) - 20) < 10)
        {
            return (GenerateMoveKnight(piece, level, boardState, isMyTurn, node));
        }
        if ((Math.Abs(piece) - 30) < 10)
        {
            return (GenerateMoveBishop(piece, level, boardState, isMyTurn, node));
        }
        if ((Math.Abs(piece) - 40) < 10)
        {
            return (GenerateMoveRook(piece, level, boardState, isMyTurn, node));
        }
        if ((Math.Abs(piece) - 80) < 10)
        {
            return (GenerateMoveQueen(piece, level, boardState, isMyTurn, node));
        }
        return (GenerateMoveKing(piece, level, boardState, isMyTurn, node));
    }

    /// <summary>
    /// Adds the moves of the pawn with this value: single push, double push from the start rank,
    /// diagonal captures and en passant. Each offset is tried in turn, with isValidMovePiece and
    /// the en passant markers reset for each one.
    /// </summary>
    private bool GenerateMovePawn(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        isValidMovePiece = false;
        pawnIsPassant = 0;
        isPawnCapturePassant = false;
        nodeInCheck = false;
        piecePos = (sbyte)Array.IndexOf(boardState, piece);
        if (piece < 0)
        {
            for (evalIter = 0; evalIter < blackPawnMoves.Length; evalIter++)
            {
                pawnIsPassant = 0;
                isPawnCapturePassant = false;
                // piecePos below 40 picks black's start rank 7 (31..38). A double step needs both
                // squares ahead empty and passes its destination on as the child's double-step
                // square.
                if (piecePos - 30 < 10)
                {
                    if ((blackPawnMoves[evalIter] == 20) && boardState[piecePos + 10] == 0) //1º move 2 squares can trigger en-passant
                    {
                        if (boardState[piecePos + blackPawnMoves[evalIter]] == 0)
                        {
                            isValidMovePiece = true;
                            pawnIsPassant = (sbyte)(piecePos + blackPawnMoves[evalIter]);
                        }
                    }
                }

                // An offset of 20 is neither the single push nor a diagonal, so the double step's
                // result from above is kept unchanged.
                if (blackPawnMoves[evalIter] == 10)                                              //1 sqare forward, empty
                {
                    if (boardState[piecePos + blackPawnMoves[evalIter]] == 0)
                        isValidMovePiece = true;
                }
                else if ((blackPawnMoves[evalIter] % 10 != 0)                                    //not a front move
                         && (boardState[piecePos + blackPawnMoves[evalIter]] > 0) 
                         && (boardState[piecePos + blackPawnMoves[evalIter]] != 99))             //not 0 or 99
                {
                        // A diagonal capture needs a white piece: a positive value that is not the
                        // 99 border.
                        isValidMovePiece = true;
                }
                else if ((blackPawnMoves[evalIter] % 10 != 0)
                        && (boardState[piecePos + blackPawnMoves[evalIter]] == 0)
                        && (node.SqPassant != 0)
                        && (piecePos > 60))
                {
                    // En passant for black: a pawn on row 6 (rank 4) moves into an empty diagonal
                    // cell whose neighbour one row back holds the double-stepped pawn. Example:
                    // black d4 (64) after e2-e4 (SqPassant 65) moves +11 to e3 (75), and 75 - 10 =
                    // 65.
                    if (piecePos + blackPawnMoves[evalIter] - 10 == node.SqPassant)
                    {
                        isValidMovePiece = true;
                        isPawnCapturePassant = true;
                    }
                }

                if (node.IsCheckNode || ((level % 2) == 1)) // previous player in check or search is in uneven depth
                {
                    // Outside check at even levels this safety test is skipped. A missing king
                    // gives index -1, which IsCheckMove counts as attacked.
                    if (isValidMovePiece)
                    {
                        // The test is made on the path board with this move played.
                        auxBoard = (sbyte[])boardState.Clone();
                        auxBoard[piecePos + blackPawnMoves[evalIter]] = auxBoard[piecePos];
                        auxBoard[piecePos] = 0;
                        nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, bKing)); //valid move is actually invalid since opponent can take our king
                        if (nodeInCheck)
                        {
                            isValidMovePiece = false;
                        }
                    }
                }

                // When checkForCheck is set, which happens only in the look-ahead of
                // UpdateMoveInternal and PromotePlayerPawnInternal, level-2 moves record whether
                // they attack the other king. That result goes to the child as its check flag.
                if ((level == 2) && checkForCheck)
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[piecePos + blackPawnMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, wKing));
                }

                if (isValidMovePiece)
                {
                    // The child records from, to, the double-step square (0 if none) and whether
                    // the move is an en passant capture.
                    node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos + blackPawnMoves[evalIter]), pawnIsPassant, isPawnCapturePassant, nodeInCheck));
                    isValidMovePiece = false;
                }
            }
        }
        else
        {
            for (evalIter = 0; evalIter < whitePawnMoves.Length; evalIter++)
            {
                pawnIsPassant = 0;
                isPawnCapturePassant = false;
                // White's start rank 2 is row 8 (81..88).
                if ((piecePos - 80 < 10) && (piecePos - 80 > 0))
                {
                    if ((whitePawnMoves[evalIter] == -20) && boardState[piecePos - 10] == 0) //1º move 2 squares can trigger en-passant
                    {
                        if (boardState[piecePos + whitePawnMoves[evalIter]] == 0)
                        {
                            isValidMovePiece = true;
                            pawnIsPassant = (sbyte)(piecePos + whitePawnMoves[evalIter]);
                        }
                    }
                }

                if (whitePawnMoves[evalIter] == -10)                                             //1 sqare forward, empty
                {
                    if (boardState[piecePos + whitePawnMoves[evalIter]] == 0)
                        isValidMovePiece = true;
                }
                else if ((whitePawnMoves[evalIter] % 10 != 0)                                    //not a front move
                         && (boardState[piecePos + whitePawnMoves[evalIter]] < 0) 
                         && (boardState[piecePos + whitePawnMoves[evalIter]] != 99))             //not 0 or 99
                {
                    isValidMovePiece = true;
                }
                else if ((whitePawnMoves[evalIter] % 10 != 0)                                    //not a front move
                        && (boardState[piecePos + whitePawnMoves[evalIter]] == 0)
                        && (node.SqPassant != 0)
                        && (piecePos < 60))
                {
                    // En passant for white: for example, a pawn on e5 (55) after d7-d5 (SqPassant
                    // 54) moves -11 to d6 (44), and 44 + 10 = 54.
                    if (piecePos + whitePawnMoves[evalIter] + 10 == node.SqPassant)
                    {
                        isValidMovePiece = true;
                        isPawnCapturePassant = true;
                    }
                }

                if (node.IsCheckNode || ((level % 2) == 1)) // previous player in check or search is in uneven depth
                {
                    if (isValidMovePiece)
                    {
                        auxBoard = (sbyte[])boardState.Clone();
                        auxBoard[piecePos + whitePawnMoves[evalIter]] = auxBoard[piecePos];
                        auxBoard[piecePos] = 0;
                        nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, wKing)); //valid move is actually invalid since opponent can take our king
                        if (nodeInCheck)
                        {
                            isValidMovePiece = false;
                        }
                    }
                }

                if ((level == 2) && checkForCheck)
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[piecePos + whitePawnMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, bKing));
                }

                if (isValidMovePiece)
                {
                    node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos + whitePawnMoves[evalIter]), pawnIsPassant, isPawnCapturePassant, nodeInCheck));
                    isValidMovePiece = false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Knights jump to empty or enemy cells. The product target * piece is 0 for an empty cell and
    /// negative for an enemy, and the separate 99 test is needed because 99 times a black value is
    /// negative too.
    /// </summary>
    private bool GenerateMoveKnight(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        isValidMovePiece = false;
        nodeInCheck = false;
        piecePos = (sbyte)Array.IndexOf(boardState, piece);

        for (evalIter = 0; evalIter < knightMoves.Length; evalIter++)
        {
            if ((boardState[piecePos + knightMoves[evalIter]] * piece <= 0) && (boardState[piecePos + knightMoves[evalIter]] != 99))
            {
                if (node.IsCheckNode || ((level % 2) == 1)) // previous player in check or search is in uneven depth
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[piecePos + knightMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? bKing : wKing)); //valid move is actually invalid since opponent can take our king
                    if (nodeInCheck)
                    {
                        // A jump that leaves the own king attacked is dropped, and the loop goes
                        // on to the next jump.
                        continue;
                    }
                }
                if ((level == 2) && checkForCheck)
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[piecePos + knightMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? wKing : bKing));
                }
                isValidMovePiece = true;
            }
            if (isValidMovePiece)
            {
                node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos + knightMoves[evalIter]), nodeInCheck));
                isValidMovePiece = false;
            }
        }
        return true;
    }

    /// <summary>
    /// Walks each diagonal until a border cell. An own piece ends the ray without a move, an enemy
    /// piece is added and ends it, and each empty cell is added before the walk goes on.
    /// </summary>
    private bool GenerateMoveBishop(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        piecePos = (sbyte)Array.IndexOf(boardState, piece);
        isCapturePiece = false;
        nodeInCheck = false;
        for (evalIter = 0; evalIter < bishopMoves.Length; evalIter++)
        {
            evalIter2 = piecePos + bishopMoves[evalIter];
            for (; boardState[evalIter2] != 99; evalIter2 += bishopMoves[evalIter])
            {
                if (boardState[evalIter2] * piece > 0)
                {
                    break;
                }
                isCapturePiece = boardState[evalIter2] * piece < 0;
                if (node.IsCheckNode || ((level % 2) == 1)) // previous player in check or search is in uneven depth
                {

                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[evalIter2] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? bKing : wKing)); //valid move is actually invalid since opponent can take our king
                    // A quiet square that leaves the king attacked is skipped, but the ray
                    // continues, because a farther square may still block the check.
                    if (nodeInCheck)
                    {
                        if (isCapturePiece)
                        {
                            // attacker can do a move to take my king by taking "attackedPiece"
                            // I should not try to take his piece, because it will be an invalid move.
                            // instead, I need to analyze the other pieces so I can remove the attack
                            isCapturePiece = false;
                            break;
                        }
                        continue;
                    }
                }
                if ((level == 2) && checkForCheck)
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[evalIter2] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? wKing : bKing));
                    if (isCapturePiece && !nodeInCheck)
                    {
                        isCapturePiece = false;
                        break;
                    }
                }
                node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)evalIter2, nodeInCheck));
                if (isCapturePiece)
                {
                    isCapturePiece = false;
                    break;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Uses the same ray walk and king-safety rules as GenerateMoveBishop over the four rookMoves
    /// directions.
    /// </summary>
    private bool GenerateMoveRook(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        piecePos = (sbyte)Array.IndexOf(boardState, piece);
        isCapturePiece = false;
        nodeInCheck = false;
        for (evalIter = 0; evalIter < rookMoves.Length; evalIter++)
        {
            evalIter2 = piecePos + rookMoves[evalIter];
            for (; boardState[evalIter2] != 99; evalIter2 += rookMoves[evalIter])
            {
                if (boardState[evalIter2] * piece > 0)
                {
                    break;
                }
                isCapturePiece = boardState[evalIter2] * piece < 0;

                if (node.IsCheckNode || ((level % 2) == 1)) // previous player in check or search is in uneven depth
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[evalIter2] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? bKing : wKing)); //valid move is actually invalid since opponent can take our king
                    if (nodeInCheck)
                    {
                        if (isCapturePiece)
                        {
                            // attacker can do a move to take my king by taking "attackedPiece"
                            // I should not try to take his piece, because it will be an invalid move.
                            // instead, I need to analyze the other pieces so I can remove the attack
                            isCapturePiece = false;
                            break;
                        }
                        continue;
                    }
                }
                if ((level == 2) && checkForCheck)
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[evalIter2] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? wKing : bKing));
                    if (isCapturePiece && !nodeInCheck)
                    {
                        isCapturePiece = false;
                        break;
                    }
                }
                node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)evalIter2, nodeInCheck));
                if (isCapturePiece)
                {
                    isCapturePiece = false;
                    break;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Uses the same ray walk and king-safety rules as GenerateMoveBishop over all eight
    /// directions.
    /// </summary>
    private bool GenerateMoveQueen(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        piecePos = (sbyte)Array.IndexOf(boardState, piece);
        isCapturePiece = false;
        nodeInCheck = false;
        for (evalIter = 0; evalIter < allMoves.Length; evalIter++)
        {
            evalIter2 = piecePos + allMoves[evalIter];
            for (; boardState[evalIter2] != 99; evalIter2 += allMoves[evalIter])
            {
                if (boardState[evalIter2] * piece > 0)
                {
                    break;
                }
                isCapturePiece = boardState[evalIter2] * piece < 0;

                if (node.IsCheckNode || ((level % 2) == 1)) // previous player in check or search is in uneven depth
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[evalIter2] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? bKing : wKing)); //valid move is actually invalid since opponent can take our king
                    if (nodeInCheck)
                    {
                        if (isCapturePiece)
                        {
                            // attacker can do a move to take my king by taking "attackedPiece"
                            // I should not try to take his piece, because it will be an invalid move.
                            // instead, I need to analyze the other pieces so I can remove the attack
                            isCapturePiece = false;
                            break;
                        }
                        continue;
                    }
                }
                if ((level == 2) && checkForCheck)
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[evalIter2] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? wKing : bKing));
                    if (isCapturePiece && !nodeInCheck)
                    {
                        isCapturePiece = false;
                        break;
                    }
                }
                node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)evalIter2, nodeInCheck));
                if (isCapturePiece)
                {
                    isCapturePiece = false;
                    break;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Generates one-square king moves and castling. The ±2 offsets pass the empty-or-enemy test
    /// only to reach the castling checks, and are never added as ordinary moves.
    /// </summary>
    private bool GenerateMoveKing(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        isValidMovePiece = false;
        nodeInCheck = false;
        piecePos = (sbyte)Array.IndexOf(boardState, piece);

        for (evalIter = 0; evalIter < kingMoves.Length; evalIter++)
        {
            if ((boardState[piecePos + kingMoves[evalIter]] * piece <= 0) && (boardState[piecePos + kingMoves[evalIter]] != 99))
            {
                if (node.IsCheckNode || ((level % 2) == 1)) // previous player in check or search is in uneven depth
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[piecePos + kingMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? bKing : wKing)); //valid move is actually invalid since opponent can take our king
                    if (nodeInCheck)
                    {
                        continue;
                    }
                }
                if ((level == 2) && checkForCheck)
                {
                    auxBoard = (sbyte[])boardState.Clone();
                    auxBoard[piecePos + kingMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = 0;
                    nodeInCheck = IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (piece < 0) ? wKing : bKing));
                }
                //Castling
                if ((piece > 0) && (piecePos == 95) && wKingCastle[1] && !node.IsCheckNode) // white king
                {
                    // White king-side castling needs the king and h-rook flags, f1 and g1 empty,
                    // the rook still holding its start value 42 on h1, and neither e1 nor f1
                    // attacked. The child carries the rook's move from 98 to 96, which
                    // UpdateBoardState replays.
                    if ((kingMoves[evalIter] == 2) && (boardState[96] == 0) && (boardState[97] == 0) && (boardState[98] == 42) && wKingCastle[2] && !IsCastlePathAttacked(boardState, piecePos, 1))
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, 97, 98, 96, nodeInCheck));
                    }
                    else if ((kingMoves[evalIter] == -2) && (boardState[94] == 0) && (boardState[93] == 0) && (boardState[92] == 0) && (boardState[91] == 41) && wKingCastle[0] && !IsCastlePathAttacked(boardState, piecePos, -1))
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, 93, 91, 94, nodeInCheck));
                    }
                }
                // Black castling uses the same tests on rank 8, with the king on 25 and the rooks
                // valued -41 on a8 and -42 on h8.
                if ((piece < 0) && (piecePos == 25) && bKingCastle[1] && !node.IsCheckNode) // black king
                {
                    if ((kingMoves[evalIter] == 2) && (boardState[26] == 0) && (boardState[27] == 0) && (boardState[28] == -42) && bKingCastle[2] && !IsCastlePathAttacked(boardState, piecePos, 1))
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, 27, 28, 26, nodeInCheck));
                    }
                    else if ((kingMoves[evalIter] == -2) && (boardState[24] == 0) && (boardState[23] == 0) && (boardState[22] == 0) && (boardState[21] == -41) && bKingCastle[0] && !IsCastlePathAttacked(boardState, piecePos, -1))
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, 23, 21, 24, nodeInCheck));
                    }
                }
                // Only single steps become ordinary children; castles were added above when
                // allowed.
                if (Math.Abs(kingMoves[evalIter]) != 2)
                    isValidMovePiece = true;
            }
            if (isValidMovePiece)
            {
                node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos + kingMoves[evalIter]), nodeInCheck));
                isValidMovePiece = false;
            }
        }
        return true;
    }

    /// <summary>
    /// True if the king on kingPos is attacked there or on the square next to it that castling
    /// passes.
    /// </summary>
    private bool IsCastlePathAttacked(sbyte[] boardState, int kingPos, int step)
    {
        auxBoard = (sbyte[])boardState.Clone();
        auxBoard[kingPos + step] = auxBoard[kingPos];
        auxBoard[kingPos] = 0;
        // Example: with the white king on e1 (95) and step 1, the real position tests e1 and a
        // clone with the king on f1 (96) tests f1.
        return IsCheckMove(ref boardState, kingPos) || IsCheckMove(ref auxBoard, kingPos + step);
    }
    #endregion

    /// <summary>
    /// Turns the chosen move's indices into square names in moveFrom and moveTo, and for a castle
    /// also in castleFrom and castleTo. It clears the castling rights of any king or rook leaving
    /// its start square, and sets isCastle from a non-zero cfrom.
    /// </summary>
    private void GetMoveToPlay(sbyte pfrom, sbyte pto, sbyte cfrom, sbyte cto)
    {
        int x = (pfrom / 10);
        int y = (pfrom % 10);
        moveFrom = ((char)(96 + y)) + (10 - x).ToString(); // forms the square name

        x = (pto / 10);
        y = (pto % 10);
        moveTo = ((char)(96 + y)) + (10 - x).ToString(); // forms the square name
        if (wKingCastle[2] && (pfrom == 98))
        {
            wKingCastle[2] = false;
        }
        if (wKingCastle[0] && (pfrom == 91))
        {
            wKingCastle[0] = false;
        }
        if (wKingCastle[1] && (pfrom == 95))
        {
            wKingCastle[1] = false;
        }
        if (bKingCastle[2] && (pfrom == 28))
        {
            bKingCastle[2] = false;
        }
        if (bKingCastle[0] && (pfrom == 21))
        {
            bKingCastle[0] = false;
        }
        if (bKingCastle[1] && (pfrom == 25))
        {
            bKingCastle[1] = false;
        }

        isCastle = (cfrom != 0);
        if (isCastle)
        {
            x = (cfrom / 10);
            y = (cfrom % 10);
            castleFrom = ((char)(96 + y)) + (10 - x).ToString();

            x = (cto / 10);
            y = (cto % 10);
            castleTo = ((char)(96 + y)) + (10 - x).ToString();
            // Rook squares on row 9 are white's; a castle also removes the king's own flag.
            if (cfrom / 10 == 9)
            {
                if (cfrom == 98)
                {
                    wKingCastle[2] = false;
                }
                if (cfrom == 91)
                {
                    wKingCastle[0] = false;
                }
                wKingCastle[1] = false;
            }
            else
            {
                if (cfrom == 28)
                {
                    bKingCastle[2] = false;
                }
                if (cfrom == 21)
                {
                    bKingCastle[0] = false;
                }
                bKingCastle[1] = false;
            }
        }
    }

    /// <summary>
    /// update a temporary board position based on the given node
    /// </summary>
    private void UpdateBoardState(ref sbyte[] board, TreeNode node)
    {
        tmpNode = node;
        // Two stack entries per move, plus two more for each castling rook or pawn taken en
        // passant. The root is not counted.
        updateBSCounter = node.Level * 2;
        moveHistory = new Stack<sbyte>(node.Level * 2);
        // Pushing from node upward leaves the move nearest the root on top, so the pops below
        // replay the moves in game order from the root down.
        while (tmpNode.ParentNode != null)
        {
            moveHistory.Push(tmpNode.MoveTo);
            moveHistory.Push(tmpNode.MoveFrom);
            if ((tmpNode.CastleFrom) != 0)
            {
                moveHistory.Push(tmpNode.CastleTo);
                moveHistory.Push(tmpNode.CastleFrom);
                // Example: a level-2 node under a level-1 castling move needs 2 * 2 + 2 = 6
                // entries.
                updateBSCounter += 2;
            }
            // En passant adds a pair from and to the taken pawn's square, which empties it.
            if (tmpNode.IsPassantCapture)
            {
                moveHistory.Push(tmpNode.ParentNode.SqPassant);
                moveHistory.Push(tmpNode.ParentNode.SqPassant);
                updateBSCounter += 2;
            }
            tmpNode = tmpNode.ParentNode;
        }
        updateBSFrom = 0;
        updateBSTo = 0;
        // Each pop pair is read as (from, to). Within one node the en passant pair comes off
        // first, then the rook's move, then the moving piece's.
        while (updateBSCounter > 0)
        {
            updateBSFrom = moveHistory.Pop();
            updateBSTo = moveHistory.Pop();
            board[updateBSTo] = board[updateBSFrom];
            board[updateBSFrom] = 0;
            updateBSCounter -= 2;
        }
        moveHistory = null;
    }

    /// <summary>
    /// Evaluate if a move will lead to a check position of a given Piece/Square
    /// </summary>
    private bool IsCheckMove(ref sbyte[] boardState, int pos)
    {
        checkIterI = 0;
        checkIterJ = 0;
        // Tests whether any piece of the colour opposite to the piece on pos attacks pos; an empty
        // pos counts as white, so black attackers are tried. A pos below 0, as Array.IndexOf gives
        // for a king not on the board, counts as attacked.
        if (pos<0)
          return true;
        
        if (boardState[pos] < 0) // black piece at the given position
        {
            playerAttackPieces = Array.FindAll(boardState, WhitePieceCollection);
        }
        else
        {
            playerAttackPieces = Array.FindAll(boardState, BlackPieceCollection);
        }
        for (aPieceIter = 0; aPieceIter < playerAttackPieces.Length; aPieceIter++)
        {
            checkAtPos = Array.IndexOf(boardState, playerAttackPieces[aPieceIter]);
            // White pawns attack the cells 9 and 11 lower (toward rank 8), and black pawns the
            // cells 9 and 11 higher.
            if ((Math.Abs(playerAttackPieces[aPieceIter]) - 10) < 10) // Pawn
            {
                if ((checkAtPos - 9 == pos) || (checkAtPos - 11 == pos)) //white pawn attacks up
                {
                    if (playerAttackPieces[aPieceIter] > 0)
                        return true;
                }
                if ((checkAtPos + 9 == pos) || (checkAtPos + 11 == pos)) //black pawn attacks down
                {
                    if (playerAttackPieces[aPieceIter] < 0)
                        return true;
                }
            }
            else if ((Math.Abs(playerAttackPieces[aPieceIter]) - 20) < 10) // knight
            {
                for (checkIterI = 0; checkIterI < 8; checkIterI++)
                {
                    if (checkAtPos + knightMoves[checkIterI] == pos)
                        return true;
                }
            }
            else if ((Math.Abs(playerAttackPieces[aPieceIter]) - 30) < 10) // bishop (diagonals)
            {
                for (checkIterI = 0; checkIterI < 4; checkIterI++)
                {
                    checkIterJ = checkAtPos + bishopMoves[checkIterI];
                    // The target test comes before the blocking test, because pos itself is
                    // occupied by the piece whose safety is being tested.
                    while (boardState[checkIterJ] != 99)
                    {
                        if (checkIterJ == pos)
                            return true;
                        if (boardState[checkIterJ] != 0)
                            break;
                        checkIterJ += bishopMoves[checkIterI];
                    }
                }
            }
            else if ((Math.Abs(playerAttackPieces[aPieceIter]) - 40) < 10) // rook
            {
                for (checkIterI = 0; checkIterI < 4; checkIterI++)
                {
                    checkIterJ = checkAtPos + rookMoves[checkIterI];
                    while (boardState[checkIterJ] != 99)
                    {
                        if (checkIterJ == pos)
                            return true;
                        if (boardState[checkIterJ] != 0)
                            break;
                        checkIterJ += rookMoves[checkIterI];
                    }
                }
            }
            else if ((Math.Abs(playerAttackPieces[aPieceIter]) - 80) < 10) // queen (all sides)
            {
                for (checkIterI = 0; checkIterI < 8; checkIterI++)
                {
                    checkIterJ = checkAtPos + allMoves[checkIterI];
                    while (boardState[checkIterJ] != 99)
                    {
                        if (checkIterJ == pos)
                            return true;
                        if (boardState[checkIterJ] != 0)
                            break;
                        checkIterJ += allMoves[checkIterI];
                    }
                }
            }
            else //king
            {
                // An enemy king attacks its eight neighbours, so a king may not step next to the
                // other king.
                for (checkIterI = 0; checkIterI < 8; checkIterI++)
                {
                    if (checkAtPos + allMoves[checkIterI] == pos)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// get the evaluation for the current state of the board
    /// </summary>
    private int GetBoardEvaluation()
    {
        // A parentless node makes EvaluateBoard score the real board as it stands. rootNode is
        // replaced, so any tree held under it is dropped.
        rootNode = new TreeNode();
        EvaluateBoard(rootNode);
        return rootNode.NodeValue;
    }

    /// <summary>
    /// evaluate a board for the current moving player
    /// </summary>
    private void EvaluateBoard(TreeNode node)
    {
        // Scores the board at node: material (pawn 100, knight 320, bishop 330, rook 500, queen
        // 900, king 20000), piece-square entries, pawn structure and short-range mobility, summed
        // per colour, with 10 more for a second bishop. The result goes into node.NodeValue as
        // myColor's total minus the other side's.
        boardEval = (sbyte[])board.Clone();
        UpdateBoardState(ref boardEval, node);
        whiteState = 0;
        blackState = 0;
        wBishopCount = 0;
        bBishopCount = 0;
        whiteCountBE = 0;
        blackCountBE = 0;
        wKingPosBE = 0;
        bKingPosBE = 0;
        nPosBE = 0;
        // Indices 21..98 cover every playing square; the border cells in between are skipped by
        // the 99 test.
        for (iterBE = 21; iterBE <= 98;iterBE++)
        {
            if (boardEval[iterBE] == 0 || boardEval[iterBE] == 99)
            {
                continue;
            }
            if (boardEval[iterBE] > 0) //White piece
            {
                // Example: a white pawn on e4 (65) gives 8 * (6 - 2) + 4 = 36, and pawnScore[36]
                // is 20.
                nPosBE = 8 * ((iterBE / 10) - 2) + (iterBE % 10 - 1);
                if ((boardEval[iterBE] - 10) < 10)// pawn
                {
                    whiteState += 100 + pawnScore[nPosBE] + EvaluatePawn(iterBE);
                }
                else if ((boardEval[iterBE] - 20) < 10)// knight
                {
                    whiteState += 320 + knightScore[nPosBE] + EvaluatePieceMobility(iterBE, 'K', 1);
                }
                else if ((boardEval[iterBE] - 30) < 10)// bishop
                {
                    whiteState += 330 + bishopScore[nPosBE] + EvaluatePieceMobility(iterBE, 'B', 1);
                    wBishopCount++;
                    if (wBishopCount == 2)
                    {
                        whiteState += 10;
                    }
                }
                else if ((boardEval[iterBE] - 40) < 10)// rook
                {
                    whiteState += 500 + rookScore[nPosBE] + EvaluatePieceMobility(iterBE, 'R', 1);
                }
                else if ((boardEval[iterBE] - 80) < 10)// queen
                {
                    whiteState += 900 + queenScore[nPosBE] + EvaluatePieceMobility(iterBE, 'Q', 1);
                }
                else // king
                {
                    whiteState += 20000;
                    wKingPosBE = (sbyte)nPosBE;
                }
                whiteCountBE++;
            }
            else //Black Piece
            {
                // Black's index is mirrored: e5 (55) gives 63 - (8 * 3 + 4) = 35, and
                // pawnScore[35] is 20, the same as white's e4.
                nPosBE = 63 - (8 * ((iterBE / 10) - 2) + (iterBE % 10 - 1));
                // (v + 10) > -10 means v > -20, the black pawn range; the chain mirrors the white
                // one by magnitude.
                if ((boardEval[iterBE] + 10) > -10)// pawn
                {
                    blackState += 100 + pawnScore[nPosBE] + EvaluatePawn(iterBE);
                }
                else if ((boardEval[iterBE] + 20) > -10)// knight
                {
                    blackState += 320 + knightScore[nPosBE] + EvaluatePieceMobility(iterBE, 'K', -1);
                }
                else if ((boardEval[iterBE] + 30) > -10)// bishop
                {
                    blackState += 330 + bishopScore[nPosBE] + EvaluatePieceMobility(iterBE, 'B', -1);
                    bBishopCount++;
                    if (bBishopCount == 2)
                    {
                        blackState += 10;
                    }
                }
                else if ((boardEval[iterBE] + 40) > -10)// rook
                {
                    blackState += 500 + rookScore[nPosBE] + EvaluatePieceMobility(iterBE, 'R', -1);
                }
                else if ((boardEval[iterBE] + 80) > -10)// queen
                {
                    blackState += 900 + queenScore[nPosBE] + EvaluatePieceMobility(iterBE, 'Q', -1);
                }
                else // king
                {
                    blackState += 20000;
                    bKingPosBE = (sbyte)nPosBE;
                }
                blackCountBE++;
            }
        }
        // The counts include kings and pawns. Example: a side left with king, rook and five pawns
        // has 7 pieces and uses the endgame table.
        if (whiteCountBE < 8)
        {
            whiteState += kingEndScore[wKingPosBE];
        }
        else
        {
            whiteState += kingScore[wKingPosBE];
        }
        if (blackCountBE < 8)
        {
            blackState += kingEndScore[bKingPosBE];
        }
        else
        {
            blackState += kingScore[bKingPosBE];
        }

        if (myColor.Equals("computerBlack"))
        {
            // EvaluateBoardPawns is positive when white's pawn structure is the weaker one, so
            // black's score adds it and white's subtracts it.
            node.NodeValue = blackState - whiteState + EvaluateBoardPawns() + ((numOfRandoms < 8) ? rdm.Next(-50, 50) : 0); // black AI
        }
        else
        {
            node.NodeValue = whiteState - blackState - EvaluateBoardPawns() + ((numOfRandoms < 8) ? rdm.Next(-50, 50) : 0); // white AI
        }
        // EvaluatePawn only adds to the tallies, so they must be emptied after each evaluation.
        ResetPawnCount();
    }

    /// <summary>
    /// evaluate a pawn based on it's position
    /// </summary>
    private int EvaluatePawn(int pos)
    {
        // Per-pawn adjustment: -15 on the a or h file, -30 on the d or e file, -12 when a pawn of
        // the same colour was already counted on that file, and +900 on the pawn's last rank. The
        // search leaves a pawn there unpromoted.
        int adjustIsolatedPawn = 0;
        //check borders
        if (pos % 10 == 1 || pos % 10 == 8)
        {
            adjustIsolatedPawn -= 15;
        }
        //check center
        else if (pos % 10 == 4 || pos % 10 == 5)
        {
            adjustIsolatedPawn -= 30;
        }
        if (boardEval[pos] < 0) // if black
        {
            // Squares are scanned from row 2 downward, so on a file the pawn nearer rank 8 is
            // counted first. Example: white pawns on e3 (75) and e2 (85) leave the -12 to the e2
            // pawn.
            if (blackPawnCount[(pos % 10) - 1] > 0)
            {
                adjustIsolatedPawn -= 12;
            }
            blackPawnCount[(pos % 10) - 1] += 10;
            
            if (pos > 90)
            { // PROMOTION
                adjustIsolatedPawn += 900;
            }
        }
        else
        {            
            if (whitePawnCount[(pos % 10) - 1] > 0)
            {
                adjustIsolatedPawn -= 12;
            }
            whitePawnCount[(pos % 10) - 1] += 10; // white piece
            
            if (pos < 30)
            { // PROMOTION
                adjustIsolatedPawn += 900;
            }
        }
        return adjustIsolatedPawn;
    }

    /// <summary>
    /// evaluate the position of all the pawns, it's score can be -, +
    /// </summary>
    private int EvaluateBoardPawns()
    {
        // Isolated files: a file with pawns whose neighbouring files have none costs 12 at the
        // edge, 14, 16 or 20 toward the centre. Black's costs are subtracted and white's added.
        // Example: white pawns only on the a and c files give +12 + 16 = 28.
        int adjustIsolatedPawn = 0;
        //for each file (8) there is 1 column of pawns
        //a column can be isolated if it's beside an empty pawn column
        if (blackPawnCount[0] > 0 && blackPawnCount[1] == 0)
        {
            adjustIsolatedPawn -= 12;
        }
        if (blackPawnCount[1] > 0 && blackPawnCount[0] == 0 && blackPawnCount[2] == 0)
        {
            adjustIsolatedPawn -= 14;
        }
        if (blackPawnCount[2] > 0 && blackPawnCount[1] == 0 && blackPawnCount[3] == 0)
        {
            adjustIsolatedPawn -= 16;
        }
        if (blackPawnCount[3] > 0 && blackPawnCount[2] == 0 && blackPawnCount[4] == 0)
        {
            adjustIsolatedPawn -= 20;
        }
        if (blackPawnCount[4] > 0 && blackPawnCount[3] == 0 && blackPawnCount[5] == 0)
        {
            adjustIsolatedPawn -= 20;
        }
        if (blackPawnCount[5] > 0 && blackPawnCount[4] == 0 && blackPawnCount[6] == 0)
        {
            adjustIsolatedPawn -= 16;
        }
        if (blackPawnCount[6] > 0 && blackPawnCount[5] == 0 && blackPawnCount[7] == 0)
        {
            adjustIsolatedPawn -= 14;
        }
        if (blackPawnCount[7] > 0 && blackPawnCount[6] == 0)
        {
            adjustIsolatedPawn -= 12;
        }


        if (whitePawnCount[0] > 0 && whitePawnCount[1] == 0)
        {
            adjustIsolatedPawn += 12;
        }
        if (whitePawnCount[1] > 0 && whitePawnCount[0] == 0 && whitePawnCount[2] == 0)
        {
            adjustIsolatedPawn += 14;
        }
        if (whitePawnCount[2] > 0 && whitePawnCount[1] == 0 && whitePawnCount[3] == 0)
        {
            adjustIsolatedPawn += 16;
        }
        if (whitePawnCount[3] > 0 && whitePawnCount[2] == 0 && whitePawnCount[4] == 0)
        {
            adjustIsolatedPawn += 20;
        }
        if (whitePawnCount[4] > 0 && whitePawnCount[3] == 0 && whitePawnCount[5] == 0)
        {
            adjustIsolatedPawn += 20;
        }
        if (whitePawnCount[5] > 0 && whitePawnCount[4] == 0 && whitePawnCount[6] == 0)
        {
            adjustIsolatedPawn += 16;
        }
        if (whitePawnCount[6] > 0 && whitePawnCount[5] == 0 && whitePawnCount[7] == 0)
        {
            adjustIsolatedPawn += 14;
        }
        if (whitePawnCount[7] > 0 && whitePawnCount[6] == 0)
        {
            adjustIsolatedPawn += 12;
        }
        return adjustIsolatedPawn;
    }

    /// <summary>
    /// Adds 5 for each single-step cell in the piece's directions that is empty or holds an enemy;
    /// longer rays are not followed. 'K' selects the eight knight offsets, 'B' the diagonals, 'Q'
    /// all eight directions and anything else the rook steps, with pColor 1 for white and -1 for
    /// black. Example: a white knight on b1 (92) at the start scores 10, from a3 and c3.
    /// </summary>
    private int EvaluatePieceMobility(int pos, char pType, int pColor)
    {
        int mobility = 0;
        if (pType == 'B')
        {
            // Offsets of up to 21 from squares 21..98 stay within 0..119, so no bounds test is
            // needed.
            if (boardEval[pos + 11] != 99 && boardEval[pos + 11] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos + 9] != 99 && boardEval[pos + 9] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 11] != 99 && boardEval[pos - 11] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 9] != 99 && boardEval[pos - 9] * pColor <= 0)
            {
                mobility += 5;
            }
        }
        else if (pType == 'K')
        {
            if (boardEval[pos + 21] != 99 && boardEval[pos + 21] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos + 19] != 99 && boardEval[pos + 19] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 21] != 99 && boardEval[pos - 21] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 19] != 99 && boardEval[pos - 19] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos + 12] != 99 && boardEval[pos + 12] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos + 8] != 99 && boardEval[pos + 8] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 12] != 99 && boardEval[pos - 12] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 8] != 99 && boardEval[pos - 8] * pColor <= 0)
            {
                mobility += 5;
            }
        }
        else if (pType == 'Q')
        {
            if (boardEval[pos + 11] != 99 && boardEval[pos + 11] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos + 9] != 99 && boardEval[pos + 9] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 11] != 99 && boardEval[pos - 11] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 9] != 99 && boardEval[pos - 9] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos + 10] != 99 && boardEval[pos + 10] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos + 1] != 99 && boardEval[pos + 1] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 10] != 99 && boardEval[pos - 10] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 1] != 99 && boardEval[pos - 1] * pColor <= 0)
            {
                mobility += 5;
            }
        }
        else //Rook
        {
            if (boardEval[pos + 10] != 99 && boardEval[pos + 10] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos + 1] != 99 && boardEval[pos + 1] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 10] != 99 && boardEval[pos - 10] * pColor <= 0)
            {
                mobility += 5;
            }

            if (boardEval[pos - 1] != 99 && boardEval[pos - 1] * pColor <= 0)
            {
                mobility += 5;
            }
        }
        return mobility;
    }

    //cleanup
    private void ResetPawnCount()
    {
        whitePawnCount[0] = 0;
        blackPawnCount[0] = 0;
        whitePawnCount[1] = 0;
        blackPawnCount[1] = 0;
        whitePawnCount[2] = 0;
        blackPawnCount[2] = 0;
        whitePawnCount[3] = 0;
        blackPawnCount[3] = 0;
        whitePawnCount[4] = 0;
        blackPawnCount[4] = 0;
        whitePawnCount[5] = 0;
        blackPawnCount[5] = 0;
        whitePawnCount[6] = 0;
        blackPawnCount[6] = 0;
        whitePawnCount[7] = 0;
        blackPawnCount[7] = 0;
    }

    /// <summary>
    /// Takes back one move in the format UpdateBoardFromMoves returns, such as "Ng1-f3", "e4-xd5",
    /// "e5-xd6e.p." or "e7-e8Q+", or "O-O"/"O-O-O" with isWhiteTurn naming the side that castled.
    /// The piece moves back, a captured piece is recreated with GetRestoredPiece, and a promoted
    /// piece turns back into a pawn. The history strings describe each change, and the turn passes
    /// as it does after a move.
    /// </summary>
    public void UndoHistoricMove(string playerMove, bool isWhiteTurn)
    {
        checkedSquare = string.Empty;
        playerPassant = false;
        inCheck = false;
        PlayerCheck = false;
        sbyte movedPiece = 0;
        // Decremented for the move taken back and kept from going below zero.
        idleMoveCounter--;
        if (idleMoveCounter < 0)
            idleMoveCounter = 0;
        // A castle is undone by moving king and rook back and setting the king's flag and that
        // rook's flag again.
        if (playerMove == "O-O")
        {
            if (!isWhiteTurn)
            {
                board[25] = board[27];
                board[27] = 0;
                board[28] = board[26];
                board[26] = 0;
                bKingCastle[1] = true;
                bKingCastle[2] = true;
                historyMove = "black-king-g8-e8";
                historyCastleMove = "black-rook-f8-h8";
            }
            else
            {
                board[95] = board[97];
                board[97] = 0;
                board[98] = board[96];
                board[96] = 0;
                wKingCastle[1] = true;
                wKingCastle[2] = true;
                historyMove = "white-king-g1-e1";
                historyCastleMove = "white-rook-f1-h1";
            }
        }
        else if (playerMove == "O-O-O")
        {
            if (!isWhiteTurn)
            {
                board[25] = board[23];
                board[23] = 0;
                board[21] = board[24];
                board[24] = 0;
                bKingCastle[1] = true;
                bKingCastle[0] = true;
                historyMove = "black-king-c8-e8";
                historyCastleMove = "black-rook-d8-a8";
            }
            else
            {
                board[95] = board[93];
                board[93] = 0;
                board[91] = board[94];
                board[94] = 0;
                wKingCastle[1] = true;
                wKingCastle[0] = true;
                historyMove = "white-king-c1-e1";
                historyCastleMove = "white-rook-d1-a1";
            }
        }
        else
        {
            // Splits on '-': [0] is the from part with any piece letter and [1] the rest. For
            // example, "Ng1-xBf3" gives "Ng1" and "xBf3", read as a bishop taken on f3.
            string[] initialSplit = playerMove.Split('-');
            bool isCapture = initialSplit[1].Contains("x");
            int promotePosition = 0;
            string targetSquare = string.Empty;
            string capturedPiece = "none";
            string promotedPiece = "none";
            if (isCapture)
            {
                if (pieceAbr.Contains(initialSplit[1][1].ToString()))
                {
                     if (initialSplit[1][1] == 'Q')
                    {
                         capturedPiece = "queen";
                    }
                    else if (initialSplit[1][1] == 'R')
                    {
                        capturedPiece = "rook";
                    }
                    else if (initialSplit[1][1] == 'B')
                    {
                        capturedPiece = "bishop";
                    }
                    else if (initialSplit[1][1] == 'N')
                    {
                        capturedPiece = "knight";
                    }
                    targetSquare = initialSplit[1].Substring(2, 2);
                }
                else
                {
                    capturedPiece = "pawn";
                    targetSquare = initialSplit[1].Substring(1, 2);
                }
            }
            else
            {
                targetSquare = initialSplit[1].Substring(0, 2);
            }
            // Only a move with no piece letter can be a promotion; its letter is last, or just
            // before a trailing '+'. For example, "e7-e8Q+" puts 'Q' at index 2 of "e8Q+".
            if (initialSplit[0].Length == 2)
            {
                if (playerMove.Contains("+"))
                {
                    promotePosition = initialSplit[1].Length - 2;
                }
                else
                {
                    promotePosition = initialSplit[1].Length - 1;
                }
                if (pieceAbr.Contains(initialSplit[1][promotePosition].ToString()))
                {
                    if (initialSplit[1][promotePosition] == 'Q')
                    {
                        promotedPiece = "queen";
                    }
                    else if (initialSplit[1][promotePosition] == 'R')
                    {
                        promotedPiece = "rook";
                    }
                    else if (initialSplit[1][promotePosition] == 'B')
                    {
                        promotedPiece = "bishop";
                    }
                    else if (initialSplit[1][promotePosition] == 'N')
                    {
                        promotedPiece = "knight";
                    }
                }
            }
            if (initialSplit[0].Length > 2)
            {
                initialSplit[0] = initialSplit[0].Substring(1);
            }
            // Here playerFrom is the move's destination and playerTo its origin, because the piece
            // travels back.
            playerFrom = Convert.ToSByte((10 - (int)Char.GetNumericValue(targetSquare, 1)) + (targetSquare[0] - 96).ToString());
            playerTo = Convert.ToSByte((10 - (int)Char.GetNumericValue(initialSplit[0], 1)) + (initialSplit[0][0] - 96).ToString());
            movedPiece = board[playerFrom];

            if (promotedPiece == "none")
            {
                board[playerTo] = movedPiece;
                // Kinds are read from magnitude, with queens taken as 71..89.
                historyMove = movedPiece > 0 ? "white-" : "black-";
                if (Math.Abs(movedPiece) < 20)
                {
                    historyMove += "pawn-";
                }
                else if (Math.Abs(movedPiece) > 20 && Math.Abs(movedPiece) < 30)
                {
                    historyMove += "knight-";
                }
                else if (Math.Abs(movedPiece) > 30 && Math.Abs(movedPiece) < 40)
                {
                    historyMove += "bishop-";
                }
                else if (Math.Abs(movedPiece) > 40 && Math.Abs(movedPiece) < 50)
                {
                    historyMove += "rook-";
                }
                else if (Math.Abs(movedPiece) > 70 && Math.Abs(movedPiece) < 90)
                {
                    historyMove += "queen-";
                }
                else
                {
                    historyMove += "king-";
                }
                historyMove = historyMove + targetSquare + "-" + initialSplit[0];
            }
            else
            {
                // A promotion is undone by reporting the promoted piece as taken and placing a
                // fresh pawn on the origin square, with a value GetRestoredPiece keeps unique.
                WriteCapturedPiece(movedPiece, playerFrom);
                board[playerTo] = GetRestoredPiece("pawn", movedPiece > 0);
                restorePawnPiece = (movedPiece > 0 ? "white-pawn-" : "black-pawn-") + initialSplit[0];
                historyMove = string.Empty;
            }
            if (capturedPiece == "none")
            {
                board[playerFrom] = 0;
            }
            else
            {
                // En passant: a destination on row 4 (rank 6) means white took, so a black pawn
                // returns one row back. Example: "e5-xd6e.p." puts a black pawn on d5 (54) and
                // sets restorePiece to "black-pawn-d5". Row 7 means black took on rank 3.
                if (initialSplit[1].Contains("e.p."))
                {
                    if (playerFrom > 40 && playerFrom < 50)
                    {
                        board[playerFrom + 10] = GetRestoredPiece("pawn", movedPiece < 0);
                        restorePiece = (movedPiece > 0 ? "black-" : "white-") + capturedPiece + "-" + targetSquare[0] + "5";
                        board[playerFrom] = 0;
                        playerPassant = true;
                    }
                    else if (playerFrom > 70 && playerFrom < 80)
                    {
                        board[playerFrom - 10] = GetRestoredPiece("pawn", movedPiece < 0);
                        restorePiece = (movedPiece > 0 ? "black-" : "white-") + capturedPiece + "-" + targetSquare[0] + "4";
                        board[playerFrom] = 0;
                        playerPassant = true;
                    }
                }
                else
                {
                    // A captured piece of the other colour returns to the destination square.
                    board[playerFrom] = GetRestoredPiece(capturedPiece, movedPiece < 0);
                    restorePiece = (movedPiece > 0 ? "black-" : "white-") + capturedPiece + "-" + targetSquare;
                }
            }
        }
        if (gameTurn.Contains("hite"))
        {
            if (myColor.Equals(string.Empty))
            {
                gameTurn = "black"; // turn for the next player
            }
            else
            {
                gameTurn = gameTurn.Contains("computer")?"black":"computerBlack";
            }
        }
        else if (gameTurn.Contains("lack"))
        {
            if (myColor.Equals(string.Empty))
            {
                gameTurn = "white"; // turn for the next player
            }
            else
            {
                gameTurn = gameTurn.Contains("computer")?"white":"computerWhite";
            }
        }

        // With a computer side the '+' mark goes to inCheck; otherwise it goes to PlayerCheck,
        // whose setter sets inCheck too. A castle leaves movedPiece at 0, so without a computer
        // side it does not set the mark.
        if (myColor == "computerBlack" || myColor == "computerWhite")
        {
            inCheck = playerMove.Contains("+");
        }
        else if (movedPiece != 0)
        {
            PlayerCheck = playerMove.Contains("+");
        }

        // For a non-castling move board[playerTo] is the moved piece back on its origin, and its
        // own king's square becomes checkedSquare.
        if (inCheck || PlayerCheck)
        {
            if (board[playerTo] < 0)
                GetKingPosition(Array.IndexOf(board, bKing));
            else
                GetKingPosition(Array.IndexOf(board, wKing));
            checkedSquare = kingPosition;
        }
    }

    /// <summary>
    /// Replays one move in the same format, the inverse of UndoHistoricMove. Captures are reported
    /// through WriteCapturedPiece, a promotion swaps the pawn for a fresh piece from
    /// GetRestoredPiece, and en passant removes the pawn beside the destination. historyMove,
    /// historyCastleMove and restorePiece describe the change.
    /// </summary>
    public void RedoHistoricMove(string playerMove, bool isWhiteTurn)
    {
        checkedSquare = string.Empty;
        playerPassant = false;
        inCheck = false;
        PlayerCheck = false;
        idleMoveCounter++;
        sbyte movedPiece = 0;
        if (playerMove == "O-O")
        {
            if (!isWhiteTurn)
            {
                board[27] = board[25];
                board[25] = 0;
                board[26] = board[28];
                board[28] = 0;
                bKingCastle[1] = false;
                bKingCastle[2] = false;
                historyMove = "black-king-e8-g8";
                historyCastleMove = "black-rook-h8-f8";
            }
            else
            {
                board[97] = board[95];
                board[95] = 0;
                board[96] = board[98];
                board[98] = 0;
                wKingCastle[1] = false;
                wKingCastle[2] = false;
                historyMove = "white-king-e1-g1";
                historyCastleMove = "white-rook-h1-f1";
            }
        }
        else if (playerMove == "O-O-O")
        {
            if (!isWhiteTurn)
            {
                board[23] = board[25];
                board[25] = 0;
                board[24] = board[21];
                board[21] = 0;
                bKingCastle[1] = false;
                bKingCastle[0] = false;
                historyMove = "black-king-e8-c8";
                historyCastleMove = "black-rook-a8-d8";
            }
            else
            {
                board[93] = board[95];
                board[95] = 0;
                board[94] = board[91];
                board[91] = 0;
                wKingCastle[1] = false;
                wKingCastle[0] = false;
                historyMove = "white-king-e1-c1";
                historyCastleMove = "white-rook-a1-d1";
            }
        }
        else
        {
            string[] initialSplit = playerMove.Split('-');
            bool isCapture = initialSplit[1].Contains("x");
            int promotePosition = 0;
            string targetSquare = string.Empty;
            string promotedPiece = "none";
            if (isCapture)
            {
                if (pieceAbr.Contains(initialSplit[1][1].ToString()))
                {
                    targetSquare = initialSplit[1].Substring(2, 2);
                }
                else
                {
                    targetSquare = initialSplit[1].Substring(1, 2);
                }
                // A capture resets the idle count that was raised on entry.
                idleMoveCounter = 0;
            }
            else
            {
                targetSquare = initialSplit[1].Substring(0, 2);
            }
            if (initialSplit[0].Length == 2)
            {
                if (playerMove.Contains("+"))
                {
                    promotePosition = initialSplit[1].Length - 2;
                }
                else
                {
                    promotePosition = initialSplit[1].Length - 1;
                }
                if (pieceAbr.Contains(initialSplit[1][promotePosition].ToString()))
                {
                    if (initialSplit[1][promotePosition] == 'Q')
                    {
                        promotedPiece = "queen";
                    }
                    else if (initialSplit[1][promotePosition] == 'R')
                    {
                        promotedPiece = "rook";
                    }
                    else if (initialSplit[1][promotePosition] == 'B')
                    {
                        promotedPiece = "bishop";
                    }
                    else if (initialSplit[1][promotePosition] == 'N')
                    {
                        promotedPiece = "knight";
                    }
                }
            }
            if (initialSplit[0].Length > 2)
            {
                initialSplit[0] = initialSplit[0].Substring(1);
            }
            playerFrom = Convert.ToSByte((10 - (int)Char.GetNumericValue(initialSplit[0], 1)) + (initialSplit[0][0] - 96).ToString());
            playerTo = Convert.ToSByte((10 - (int)Char.GetNumericValue(targetSquare, 1)) + (targetSquare[0] - 96).ToString());
            movedPiece = board[playerFrom];
            historyMove = movedPiece > 0 ? "white-" : "black-";
            if (Math.Abs(movedPiece) < 20)
            {
                historyMove += "pawn-";
                // A pawn that moved two rows sets playerPassant.
                playerPassant = Math.Abs(playerTo - playerFrom) == 20;
            }
            else if (Math.Abs(movedPiece) > 20 && Math.Abs(movedPiece) < 30)
            {
                historyMove += "knight-";
            }
            else if (Math.Abs(movedPiece) > 30 && Math.Abs(movedPiece) < 40)
            {
                historyMove += "bishop-";
            }
            else if (Math.Abs(movedPiece) > 40 && Math.Abs(movedPiece) < 50)
            {
                historyMove += "rook-";
            }
            else if (Math.Abs(movedPiece) > 70 && Math.Abs(movedPiece) < 90)
            {
                historyMove += "queen-";
            }
            else
            {
                historyMove += "king-";
            }
            historyMove = historyMove + initialSplit[0] + "-" + targetSquare;
            // captureData keeps only the last write, so for a promoting capture the pawn's record
            // below replaces the captured piece's.
            if (board[playerTo] != 0)
                WriteCapturedPiece(board[playerTo], playerTo);
            board[playerTo] = movedPiece;
            board[playerFrom] = 0;
            if (promotedPiece != "none")
            {
                WriteCapturedPiece(board[playerTo], playerTo);
                board[playerTo] = GetRestoredPiece(promotedPiece, movedPiece > 0);
                restorePiece = (movedPiece > 0 ? "white-" : "black-") + promotedPiece + "-" + targetSquare;
            }
            if (initialSplit[1].Contains("e.p."))
            {
                // A destination on row 4 (rank 6) means white took, and the black pawn sits at
                // +10; row 7 (rank 3) means black took, and the white pawn sits at -10.
                if (playerTo > 40 && playerTo < 50)
                {
                    WriteCapturedPiece(board[playerTo + 10], playerTo + 10);
                    board[playerTo + 10] = 0;
                }
                else if (playerTo > 70 && playerTo < 80)
                {
                    WriteCapturedPiece(board[playerTo - 10], playerTo - 10);
                    board[playerTo - 10] = 0;
                }
            }
        }
        if (gameTurn.Contains("hite"))
        {
            if (myColor.Equals(string.Empty))
            {
                gameTurn = "black"; // turn for the next player
            }
            else
            {
                gameTurn = gameTurn.Contains("computer")?"black":"computerBlack";
            }
        }
        else if (gameTurn.Contains("lack"))
        {
            if (myColor.Equals(string.Empty))
            {
                gameTurn = "white"; // turn for the next player
            }
            else
            {
                gameTurn = gameTurn.Contains("computer")?"white":"computerWhite";
            }
        }

        if (myColor == "computerBlack" || myColor == "computerWhite")
        {
            inCheck = playerMove.Contains("+");
        }
        else if (movedPiece != 0)
        {
            PlayerCheck = playerMove.Contains("+");
        }

        if (inCheck || PlayerCheck)
        {
            // The colour of the moved piece picks the opposing king as the one in check.
            if (board[playerTo] < 0)
                GetKingPosition(Array.IndexOf(board, wKing));
            else
                GetKingPosition(Array.IndexOf(board, bKing));
            checkedSquare = kingPosition;
        }
    }

    public bool ClearMyMove()
    {
        moveFrom = string.Empty;
        moveTo = string.Empty;
        castleFrom = string.Empty;
        castleTo = string.Empty;
        return true;
    }


    #region Serialization utils
    /// <summary>
    /// Undo and redo fill these strings; the result is true only once all three are empty again.
    /// restorePawnPiece is not part of the test.
    /// </summary>
    public bool CanMoveInHistory()
    {
        return historyMove.Equals(string.Empty) && historyCastleMove.Equals(string.Empty) && restorePiece.Equals(string.Empty);
    }

    /// <summary>
    /// Restores a piece into the game board.
    /// </summary>
    public sbyte GetRestoredPiece(string piece, bool isWhite)
    {
        // Only returns a value, which the caller then places. It starts from the kind's base (11,
        // 21, 31, 41 or 80, negated for black) and steps away from zero until no board cell holds
        // that value. Example: a white knight when 21 is on the board and 22 is not gives 22.
        int newPiece = 0;
        if (piece == "pawn")
        {
            newPiece = isWhite ? 11 : -11;
        }
        if (piece == "knight")
        {
            newPiece = isWhite ? 21 : -21;
        }
        if (piece == "bishop")
        {
            newPiece = isWhite ? 31 : -31;
        }
        if (piece == "rook")
        {
            newPiece = isWhite ? 41 : -41;
        }
        if (piece == "queen")
        {
            newPiece = isWhite ? 80 : -80;
        }
        while (Array.IndexOf(board, (sbyte)newPiece) != -1)
        {
            if (isWhite)
            {
                newPiece += 1;
            }
            else
            {
                newPiece -= 1;
            }
        }
        return (sbyte)newPiece;
    }

    public int GetPieceAt(int coordX, int coorY)
    {
        // coordX is the file from 0 (a) and coorY the rank from 0 (rank 1), so (0, 0) reads 91,
        // a1, and (7, 7) reads 28, h8. The ranges below follow the board's piece encoding.
        sbyte thePiece = board[91 - (10 * coorY) + coordX];
        int toReturn = 0;
        if (thePiece > 0) //white
        {
            if (thePiece < 20)
            {
                toReturn = (int)setPieces.wPawn;
            }
            else if (thePiece < 30)
            {
                toReturn = (int)setPieces.wKnight;
            }
            else if (thePiece < 40)
            {
                toReturn = (int)setPieces.wBishop;
            }
            else if (thePiece < 50)
            {
                toReturn = (int)setPieces.wRook;
            }
            else if (thePiece < 90)
            {
                toReturn = (int)setPieces.wQueen;
            }
            else
            {
                toReturn = (int)setPieces.wKing;
            }
        }
        else if (thePiece < 0)
        {
            if (thePiece > -20)
            {
                toReturn = (int)setPieces.bPawn;
            }
            else if (thePiece > -30)
            {
                toReturn = (int)setPieces.bKnight;
            }
            else if (thePiece > -40)
            {
                toReturn = (int)setPieces.bBishop;
            }
            else if (thePiece > -50)
            {
                toReturn = (int)setPieces.bRook;
            }
            else if (thePiece > -90)
            {
                toReturn = (int)setPieces.bQueen;
            }
            else
            {
                toReturn = (int)setPieces.bKing;
            }
        }
        return toReturn;
    }

    #endregion

    public bool IsSquareValid(string sq)
    {
        // True when the named square holds a piece of the side to move. Only the exact turns
        // "white" and "black" match, so during a computer turn the result is false.
        tmpVal = Convert.ToSByte((10 - (int)Char.GetNumericValue(sq, 1)) + (sq[0] - 96).ToString());
        if ((board[tmpVal] > 0) && (gameTurn.Equals("white")))
        {
            return true;
        }
        if ((board[tmpVal] < 0) && (gameTurn.Equals("black")))
        {
            return true;
        }
        return false;
    }

    public bool IsDestinationValid(string sqFrom, string sqTo)
    {
        // Rejects a destination that holds a piece of the side to move (again only for the exact
        // "white" or "black"), then builds a string such as "knight-white-g1-f3" for IsPlayValid.
        tmpVal = Convert.ToSByte((10 - (int)Char.GetNumericValue(sqTo, 1)) + (sqTo[0] - 96).ToString());

        if ((board[tmpVal] > 0) && (gameTurn.Equals("white")))
        {
            return false;
        }

        if ((board[tmpVal] < 0) && (gameTurn.Equals("black")))
        {
            return false;
        }

        tmpVal = Convert.ToSByte((10 - (int)Char.GetNumericValue(sqFrom, 1)) + (sqFrom[0] - 96).ToString());
        if (Math.Abs(board[tmpVal]) < 20)
        {
            innerStrPlay = "pawn-";
        }
        else if (Math.Abs(board[tmpVal]) < 30)
        {
            innerStrPlay = "knight-";
        }
        else if (Math.Abs(board[tmpVal]) < 40)
        {
            innerStrPlay = "bishop-";
        }
        else if (Math.Abs(board[tmpVal]) < 50)
        {
            innerStrPlay = "rook-";
        }
        else if (Math.Abs(board[tmpVal]) < 90)
        {
            innerStrPlay = "queen-";
        }
        else
        {
            innerStrPlay = "king-";
        }
        innerStrPlay += board[tmpVal] > 0 ? "white-" : "black-";
        innerStrPlay = innerStrPlay + sqFrom + "-" + sqTo;
        return IsPlayValid(innerStrPlay);
    }

    public bool IsPlayValid(string play)
    {
        // Checks a move written "kind-colour-from-to": the method for that kind sets playIsValid,
        // and a valid move is then dropped if it leaves the mover's king attacked. playerFrom,
        // playerTo and captPassant stay set for IsPlayerInCheck.
        playIsValid = false;
        validPlay = play.Split('-');
        captPassant = 0;
        playerFrom = Convert.ToSByte((10 - (int)Char.GetNumericValue(validPlay[2], 1)) + (validPlay[2][0] - 96).ToString());
        playerTo = Convert.ToSByte((10 - (int)Char.GetNumericValue(validPlay[3], 1)) + (validPlay[3][0] - 96).ToString());
        // pType is +1 for white and -1 for black, so a board value times pType is positive for the
        // mover's own pieces.
        sbyte pType = (sbyte)(validPlay[1].Equals("white") ? 1 : -1);
        
        if (validPlay[0].Equals("pawn"))
        {
            IsPlayValidPawn(pType);
        }
        else if (validPlay[0].Equals("knight"))
        {
            IsPlayValidKnight(pType);
        }
        else if (validPlay[0].Equals("bishop"))
        {
            IsPlayValidBishop(pType);
        }
        else if (validPlay[0].Equals("rook"))
        {
            IsPlayValidRook(pType);
        }            
        else if (validPlay[0].Equals("queen"))
        {
            IsPlayValidQueen(pType);
        }
        else if (validPlay[0].Equals("king"))
        {
            IsPlayValidKing(pType);
        }
        if (playIsValid)
        {
            playIsValid = playIsValid && !IsPlayerInCheck();
        }
        return playIsValid;
    }

    private void IsPlayValidPawn(sbyte pType)
    {        
        // Matches the square difference against the colour's pawn offsets and accepts the first
        // rule that fits: double step from the start rank with both cells empty, single step onto
        // an empty cell, diagonal onto an enemy, or en passant.
        validDiff = (sbyte)(playerTo - playerFrom);
        if (pType > 0) // white
        {
            for (evalIter = 0; evalIter < whitePawnMoves.Length; evalIter++)
            {
                if (validDiff == whitePawnMoves[evalIter])
                {
                    if ((playerFrom > 80) && (validDiff == -20) && (board[playerFrom - 10] == 0) && (board[playerTo] == 0))
                    {
                        playIsValid = true;
                        return;
                    }
                    if ((validDiff == -10) && (board[playerTo] == 0))
                    {
                        playIsValid = true;
                        return;
                    }
                    if ((validDiff % 10 != 0) && (board[playerTo] < 0))
                    {
                        playIsValid = true;
                        return;
                    }
                    // En passant for white needs the last move to be a double step, the pawn on
                    // row 5 (51..58), and a black pawn on passantSquare directly behind the
                    // target. captPassant names that pawn, so IsPlayerInCheck removes it. Example:
                    // e5 (55) to d6 (44) with passantSquare 54.
                    if ((playerPassant) && (playerFrom % 50 < 10) && (validDiff % 10 != 0) 
                        && (passantSquare == playerTo + 10) && (board[passantSquare] < -10) && (board[passantSquare] > -20))
                    {
                        captPassant = passantSquare;
                        playIsValid = true;
                        return;
                    }
                }
            }
        }
        else // black
        {
            for (evalIter = 0; evalIter < blackPawnMoves.Length; evalIter++)
            {
                if (validDiff == blackPawnMoves[evalIter])
                {

                    if ((playerFrom < 40) && (validDiff == 20) && (board[playerFrom + 10] == 0) && (board[playerTo] == 0))
                    {
                        playIsValid = true;
                        return;
                    }
                    if ((validDiff == 10) && (board[playerTo] == 0))
                    {
                        playIsValid = true;
                        return;
                    }
                    if ((validDiff % 10 != 0) && (board[playerTo] > 0))
                    {
                        playIsValid = true;
                        return;
                    }
                    // For black the capturing pawn must stand on row 6 (61..68, rank 4), with the
                    // white pawn one row before the target.
                    if ((playerPassant) && (playerFrom % 60 < 10) && (validDiff % 10 != 0) 
                        && (passantSquare == playerTo - 10) && (board[passantSquare] > 10) && (board[passantSquare] < 20))
                    {
                        captPassant = passantSquare;
                        playIsValid = true;
                        return;
                    }
                }
            }
        }
    }

    private void IsPlayValidKnight(sbyte pType)
    {
        // Two border columns separate one row's h-file from the next row's a-file, so a jump off
        // the board lands on a border cell and never on a playing square. Since playerTo always
        // comes from a square name, matching the difference is enough.
        validDiff = (sbyte)(playerTo - playerFrom);
        for (evalIter = 0; evalIter < knightMoves.Length; evalIter++)
        {
            if ((validDiff == knightMoves[evalIter]) && (board[playerTo] * pType <= 0))
            {
                playIsValid = true;
                return;
            }
        }
    }

    private void IsPlayValidBishop(sbyte pType)
    {
        // Tries each diagonal whose step divides the difference with the same sign, then walks the
        // cells between; any non-zero cell rejects the move. Example: c1 (93) to g5 (57) is -36,
        // matches -9 and walks d2, e3 and f4. A false diagonal such as h2 (88) to a4 (61), -27,
        // meets the border cell 79 and is rejected.
        validDiff = (sbyte)(playerTo - playerFrom);
        for (evalIter = 0; evalIter < bishopMoves.Length; evalIter++)
        {
            if ((validDiff % Math.Abs(bishopMoves[evalIter]) == 0) && (validDiff * bishopMoves[evalIter] > 0) && (board[playerTo] * pType <= 0))
            {
                evalIter2 = playerFrom + bishopMoves[evalIter];
                while (evalIter2 != playerTo)
                {
                    if (board[evalIter2] != 0)
                    {
                        return;
                    }
                    evalIter2 += bishopMoves[evalIter];
                }
                playIsValid = true;
                return;
            }
        }
    }

    private void IsPlayValidRook(sbyte pType)
    {
        validDiff = (sbyte)(playerTo - playerFrom);
        // A difference under 9 in size can only run along a rank, so the scan starts at the ±1
        // entries; a larger one starts at entry 2, the ±10 steps, because ±1 divides every
        // difference. Example: a1 (91) to a8 (21) is -70 and walks the -10 step.
        evalIter = Math.Abs(validDiff) < 9 ? 0 : 2;
        for (; evalIter < rookMoves.Length; evalIter++)
        {
            if ((validDiff % Math.Abs(rookMoves[evalIter]) == 0) && (validDiff*rookMoves[evalIter] > 0) && board[playerTo] * pType <= 0)
            {
                evalIter2 = playerFrom + rookMoves[evalIter];
                while (evalIter2 != playerTo)
                {
                    if (board[evalIter2] != 0)
                    {
                        return;
                    }
                    evalIter2 += rookMoves[evalIter];
                }
                playIsValid = true;
                return;
            }
        }
    }

    private void IsPlayValidQueen(sbyte pType)
    {
        validDiff = (sbyte)(playerTo - playerFrom);
        // Uses the same split as the rook. From entry 2 the ±1 steps, which divide every
        // difference, cannot be chosen for a vertical or diagonal move. The first direction that
        // divides with the right sign is walked; for example, -18 skips -11 and -10 and takes -9.
        evalIter = Math.Abs(validDiff) < 9 ? 0 : 2;
        for (; evalIter < allMoves.Length; evalIter++)
        {
            if ((validDiff % Math.Abs(allMoves[evalIter]) == 0) && (validDiff * allMoves[evalIter] > 0) && board[playerTo] * pType <= 0)
            {
                evalIter2 = playerFrom + allMoves[evalIter];
                while (evalIter2 != playerTo)
                {
                    if (board[evalIter2] != 0)
                    {
                        return;
                    }
                    evalIter2 += allMoves[evalIter];
                }
                playIsValid = true;
                return;
            }
        }
    }

    private void IsPlayValidKing(sbyte pType)
    {
        // A single step must match a non-castling offset and not land on an own piece. A
        // difference of ±2 is treated as castling, and the method returns after that test whether
        // or not it passes. IsPlayValid's later IsPlayerInCheck call tests the king's destination
        // square.
        validDiff = (sbyte)(playerTo - playerFrom);
        for (evalIter = 0; evalIter < kingMoves.Length; evalIter++)
        {
            //Check move
            if ((validDiff == kingMoves[evalIter]) && (board[playerTo] * pType <= 0) && (Math.Abs(kingMoves[evalIter]) != 2))
            {
                playIsValid = true;
                return;
            }
            else // check castle
            {
                if ((validDiff == kingMoves[evalIter]) && (Math.Abs(kingMoves[evalIter]) == 2))
                {
                    if (pType > 0) //white
                    {
                        // Queen-side castling needs the king and a-rook unmoved and c, d and b
                        // empty: playerTo, playerTo + 1 and playerTo - 1. The rook must still
                        // stand on its square, and the king may not be in check or pass one.
                        if ((kingMoves[evalIter] == -2) &&
                            (wKingCastle[1] && wKingCastle[0] && board[playerTo] == 0 && board[playerTo + 1] == 0 && board[playerTo - 1] == 0 && board[playerTo - 2] == 41))
                        {
                            playIsValid = !IsCastlePathAttacked(board, playerFrom, -1);
                        }
                        else if ((kingMoves[evalIter] == 2) && (wKingCastle[1] && wKingCastle[2] && board[playerTo] == 0 && board[playerTo - 1] == 0 && board[playerTo + 1] == 42))
                        {
                            playIsValid = !IsCastlePathAttacked(board, playerFrom, 1);
                        }
                    }
                    else if (pType < 0) //black
                    {
                        if ((kingMoves[evalIter] == -2) &&
                            (bKingCastle[1] && bKingCastle[0] && board[playerTo] == 0 && board[playerTo + 1] == 0 && board[playerTo - 1] == 0 && board[playerTo - 2] == -41))
                        {
                            playIsValid = !IsCastlePathAttacked(board, playerFrom, -1);
                        }
                        else if ((kingMoves[evalIter] == 2) && (bKingCastle[1] && bKingCastle[2] && board[playerTo] == 0 && board[playerTo - 1] == 0 && board[playerTo + 1] == -42))
                        {
                            playIsValid = !IsCastlePathAttacked(board, playerFrom, 1);
                        }
                    }

                    return;
                }
            }
        }
    }

    public bool IsPlayerInCheck()
    {
        // Plays playerFrom to playerTo on a clone, removes an en passant victim named by
        // captPassant, and tests the king of the moved piece's colour. It relies on the fields
        // IsPlayValid has just set.
        auxBoard = (sbyte[])board.Clone();
        auxBoard[playerTo] = auxBoard[playerFrom];
        auxBoard[playerFrom] = 0;
        if (captPassant != 0)
        {
            auxBoard[captPassant] = 0;
        }
        return IsCheckMove(ref auxBoard, Array.IndexOf(auxBoard, (auxBoard[playerTo] < 0) ? bKing : wKing));
    }

    /// <summary>
    /// return the true if the given node evaluate to the best value
    /// </summary>
    private bool BestNode(TreeNode node)
    {
        // Compares a node's value with bestPlay, the last root result AlphaBeta returned to
        // GetBestMove.
        if (node.NodeValue == bestPlay)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// return true if the position in the board is a white piece
    /// </summary>
    private bool WhitePieceCollection(sbyte square)
    {
        // 99 is positive, so the border cells must be excluded explicitly from the white set.
        if ((square != 99) && (square > 0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// return true if the position in the board is a black piece
    /// </summary>
    private bool BlackPieceCollection(sbyte square)
    {
        if ((square != 99) && (square < 0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// write out the piece that corresponds to the given integer
    /// </summary>
    private void WriteCapturedPiece(sbyte thePiece, int pieceAtPos)
    {
        // Writes "colour-kind-square"; for example, (-21, 37) gives "black-knight-g7". Only the
        // sign and magnitude are read, so any value of the right kind produces the same text.
        captureData = thePiece < 0 ? "black-" : "white-";
         
        if (Math.Abs(thePiece) < 20)
        {
            captureData += "pawn-";
        }
        else if (Math.Abs(thePiece) < 30)
        {
            captureData += "knight-";
        }
        else if (Math.Abs(thePiece) < 40)
        {
            captureData += "bishop-";
        }
        else if (Math.Abs(thePiece) < 50)
        {
            captureData += "rook-";
        }
        else if (Math.Abs(thePiece) < 90)
        {
            captureData += "queen-";
        }
        else
        {
            captureData += "king-";
        }
        int x = (pieceAtPos / 10);
        int y = (pieceAtPos % 10);
        captureData = captureData + ((char)(96 + y)) + (10 - x);
    }

    public string GetStateAsString()
    {
        // Writes the 120 cells separated by commas, then '*' and white's three castling flags,
        // then '*' and black's, with the flags in bool.ToString form ("True"/"False").
        // FillStateWithString takes the three parts as separate strings.
        string toReturn = string.Empty;
        for (int i = 0; i < 120; i++)
        {
            toReturn += board[i];
            if (i != 119)
            {
                toReturn += ",";
            }
        }
        toReturn += "*";
        for (int i = 0; i < 3; i++)
        {
            toReturn += wKingCastle[i];
            if (i != 2)
            {
                toReturn += ",";
            }
        }
        toReturn += "*";
        for (int i = 0; i < 3; i++)
        {
            toReturn += bKingCastle[i];
            if (i != 2)
            {
                toReturn += ",";
            }
        }
        return toReturn;
    }

    public void FillStateWithString(string strBoard, string strWhiteCastle, string strBlackCastle, string inPassant, bool isCheck, string turn, bool againstComputer)
    {
        // Loads a saved position, together with the en passant square ("0" for none), the check
        // flag, the turn and the mode. Against the computer, myColor becomes the turn when it is a
        // computer turn, and otherwise the colour opposite the human turn. Without a computer
        // side, myColor is set only while the checked king is marked, then emptied. When in check,
        // checkedSquare names the king of the side to move.
        string[] splitVal = strBoard.Split(',');
        for (int i = 0; i < 120; i++)
        {
            board[i] = Convert.ToSByte(splitVal[i]);
        }
        splitVal = strWhiteCastle.Split(',');
        for (int i = 0; i < 3; i++)
        {
            wKingCastle[i] = Convert.ToBoolean(splitVal[i]);
        }
        splitVal = strBlackCastle.Split(',');
        for (int i = 0; i < 3; i++)
        {
            bKingCastle[i] = Convert.ToBoolean(splitVal[i]);
        }
        isAgainstComputer = againstComputer;
        gameTurn = turn;
        if (againstComputer)
        {
            if (turn == "computerWhite" || turn == "computerBlack")
            {
                passantSquare = Convert.ToSByte(inPassant);
                playerPassant = passantSquare != 0;
                inCheck = isCheck;

                myColor = turn;
                if (inCheck)
                {
                    if (turn == "computerWhite")
                        GetKingPosition(Array.IndexOf(board, wKing));
                    else
                        GetKingPosition(Array.IndexOf(board, bKing));
                    checkedSquare = kingPosition;
                }
            }
            else
            {
                passantSquare = Convert.ToSByte(inPassant);
                playerPassant = passantSquare != 0;
                playerCheck = isCheck;
                inCheck = isCheck;
                myColor = turn == "white" ? "computerBlack" : "computerWhite";
                if (playerCheck)
                {
                    if (turn == "white")
                        GetKingPosition(Array.IndexOf(board, wKing));
                    else
                        GetKingPosition(Array.IndexOf(board, bKing));
                    checkedSquare = kingPosition;
                }
            }
        }
        else
        {
            passantSquare = Convert.ToSByte(inPassant);
            playerPassant = passantSquare != 0;
            playerCheck = isCheck;
            inCheck = isCheck;
            if (playerCheck)
            {
                if (turn == "white")
                {
                    myColor = "computerBlack";
                    GetKingPosition(Array.IndexOf(board, wKing));
                }
                else
                {
                    myColor = "computerWhite";
                    GetKingPosition(Array.IndexOf(board, bKing));
                }
                checkedSquare = kingPosition;
                myColor = string.Empty;
            }
        }
        isLoaded = true;

    }

    private string GetPieceInitial(sbyte thePiece)
    {
        // Letter for SAN and history strings: N, B, R, Q (71..89) or K (exactly 90); every other
        // value, pawns included, gives "P".
        if (Math.Abs(thePiece) < 30 && Math.Abs(thePiece) > 20)
        {
            return "N";
        }
        else if (Math.Abs(thePiece) < 40 && Math.Abs(thePiece) > 30)
        {
            return "B";
        }
        else if (Math.Abs(thePiece) < 50 && Math.Abs(thePiece) > 40)
        {
            return "R";
        }
        else if (Math.Abs(thePiece) < 90 && Math.Abs(thePiece) > 70)
        {
            return "Q";
        }
        else if (Math.Abs(thePiece) == 90)
        {
            return "K";
        }
        else
        {
            return "P";
        }
    }

    /// <summary>
    /// update local game board by following san inscription, returns an array (will be size of inout because of check and mate)
    /// </summary>
    public string[] UpdateBoardFromMoves(string[] sanMoves)
    {
        // Replays a SAN list from the current board, with even indices taken as white and odd as
        // black. Each move comes back in the format
        // "[letter]from-[x[letter]]to[e.p.][promotion][+][#]", so "Nbd7" becomes "Nb8-d7". A
        // non-castling move is parsed from its end and matched against the level-one moves that
        // pass the king-safety test; a move with no match throws. Castles are played directly and
        // returned as given.
        int sanIter = 0;
        char promoteTo = '\0';
        sbyte rowCol = 0;
        sbyte sqMoveTo = 0;
        string sqMoveDestination = string.Empty;
        char moveForward = 'P';
        bool isMoveValid = false;
        List<string> sanString = new List<string>();
        string tmpSan = string.Empty;
        bool isEPCapture = false;
        bool isCapture = false;
        // The square of a pawn that just made a double step, as the next move sees it.
        sbyte sqPassant = 0;
        internalTreeDepth = 4;
        string removedPiece = string.Empty;
        for (int sanLength = 0; sanLength < sanMoves.Length; sanLength++)
        {
            removedPiece = string.Empty;
            rowCol = 0;
            sqMoveTo = 0;
            isMoveValid = false;
            isCapture = false;
            isEPCapture = false;
            if (sanMoves[sanLength].Contains("O-O-O")) // castle
            {
                // A castle moves king and rook by fixed indices; the side comes from the list
                // position.
                if (sanLength % 2 == 0) //white
                {
                    board[93] = board[95];
                    board[95] = 0;
                    board[94] = board[91];
                    board[91] = 0;
                    isMoveValid = true;
                    tmpSan = sanMoves[sanLength];
                    wKingCastle[1] = false;
                    wKingCastle[0] = false;
                }
                else // black
                {
                    board[23] = board[25];
                    board[25] = 0;
                    board[24] = board[21];
                    board[21] = 0;
                    isMoveValid = true;
                    tmpSan = sanMoves[sanLength];
                    bKingCastle[1] = false;
                    bKingCastle[0] = false;
                }
            }
            else if (sanMoves[sanLength].Contains("O-O")) // castle
            {
                if (sanLength % 2 == 0) //white
                {
                    board[97] = board[95];
                    board[95] = 0; 
                    board[96] = board[98];
                    board[98] = 0;
                    isMoveValid = true;
                    tmpSan = sanMoves[sanLength];
                    wKingCastle[1] = false;
                    wKingCastle[2] = false;
                }
                else // black
                {
                    board[27] = board[25];
                    board[25] = 0;
                    board[26] = board[28];
                    board[28] = 0;
                    isMoveValid = true;
                    tmpSan = sanMoves[sanLength];
                    bKingCastle[1] = false;
                    bKingCastle[2] = false;
                }
            }
            else
            {
                // myColor is set opposite the mover, so level-one generation with isMyTurn false
                // lists the mover's moves.
                myColor = sanLength % 2 == 0 ? "computerBlack" : "computerWhite";
                sanIter = sanMoves[sanLength].Length - 1;
                if (sanIter > -1)
                {
                    // A trailing '+' or '#' is skipped; fewer than two characters left after that
                    // throws.
                    if (sanMoves[sanLength][sanIter] == '+' || sanMoves[sanLength][sanIter] == '#')
                    {
                        sanIter--;
                    }
                }
                if (sanIter < 1)
                {
                    Debug.Log(sanIter);
                    throw new Exception("Illegal Move");
                }
                promoteTo = '\0';
                // The promotion suffix such as "=Q" is stripped, and its letter is kept in
                // promoteTo.
                if (sanMoves[sanLength][sanIter - 1] == '=') // promotion
                {
                    promoteTo = sanMoves[sanLength][sanIter];
                    sanIter -= 2;
                }
                // The "e.p." suffix is four characters long; for "exd6e.p." sanIter moves from 7
                // to 3, the '6'.
                if ((sanIter > 1) && (sanMoves[sanLength][sanIter - 1] == 'p') && (sanMoves[sanLength][sanIter] == ('.')))
                {
                    isEPCapture = true;
                    sanIter -= 4;
                }
                // The two characters ending at sanIter must now form a square, with file a..h and
                // rank 1..8.
                if ((sanIter < 1) || sanMoves[sanLength][sanIter - 1] < 'a' || sanMoves[sanLength][sanIter - 1] > 'h' || sanMoves[sanLength][sanIter] < '1' || sanMoves[sanLength][sanIter] > '8')
                {
                    Debug.Log(sanIter);
                    throw new Exception("Illegal Move");
                }
                sqMoveDestination = sanMoves[sanLength].Substring((sanIter - 1), 2);
                sqMoveTo = Convert.ToSByte((10 - (int)Char.GetNumericValue(sqMoveDestination, 1)) + (sqMoveDestination[0] - 96).ToString());
                sanIter -= 2;
                if ((sanIter > -1) && (sanMoves[sanLength][sanIter] == 'x'))
                {
                    isCapture = true;
                    sanIter--;
                }
                // Optional disambiguation is read backwards. A rank digit gives its row times 10
                // (rank 1 gives 90) and a file letter adds 1..8, so rowCol is 0 when there is no
                // hint. It can also hold a row only, a file only, or both, as in 92 for "b1".
                if ((sanIter > -1) && (sanMoves[sanLength][sanIter] >= '1') && (sanMoves[sanLength][sanIter] <= '8'))
                {
                    rowCol += (sbyte)(100 - (Convert.ToSByte(sanMoves[sanLength][sanIter].ToString()) * 10));
                    sanIter--;
                }
                if ((sanIter > -1) && (sanMoves[sanLength][sanIter] >= 'a') && (sanMoves[sanLength][sanIter] <= 'h'))
                {
                    rowCol += Convert.ToSByte(sanMoves[sanLength][sanIter] - 96);
                    sanIter--;
                }

                moveForward = 'P';
                // Any character left is the piece letter; with none left the move is a pawn move.
                if (sanIter > -1)
                {
                    moveForward = sanMoves[sanLength][sanIter];
                    sanIter--;
                }
                // check for collision (to identify disambiguation)
                rootNode = new TreeNode(null, 0, 0, 0, sqPassant, false, false);
                rootNode.IsCheckNode = false;
                rootNode.MoveTo = 0;
                rootNode.MoveFrom = 0;
                GenerateMoveBranchesFromLevel(1, false, rootNode);
                for (nodeI = 0; nodeI < rootNode.Children.Count; nodeI++)
                {
                    // Takes the first generated move that reaches the square, fits the file and
                    // row hints and moves a piece with the named letter.
                    if (sqMoveTo == rootNode.Children[nodeI].MoveTo)
                    {
                        if (rowCol % 10 == 0 || rowCol % 10 == rootNode.Children[nodeI].MoveFrom % 10)
                        {
                            if (rowCol / 10 == 0 || rowCol / 10 == rootNode.Children[nodeI].MoveFrom / 10)
                            {
                                if (GetPieceInitial(board[rootNode.Children[nodeI].MoveFrom])[0] == moveForward)
                                {
                                    //check if piece is capture
                                    if (board[rootNode.Children[nodeI].MoveTo] != 0)
                                    {
                                        // A captured pawn leaves removedPiece empty, so a pawn
                                        // capture is written with a bare "x".
                                        removedPiece = GetPieceInitial(board[rootNode.Children[nodeI].MoveTo]);
                                        removedPiece = removedPiece.Equals("P")?string.Empty:removedPiece;
                                    }

                                    //update board
                                    board[rootNode.Children[nodeI].MoveTo] = board[rootNode.Children[nodeI].MoveFrom];
                                    board[rootNode.Children[nodeI].MoveFrom] = 0;
                                    // An en passant child empties the double-stepped pawn's
                                    // square, sqPassant.
                                    if (rootNode.Children[nodeI].IsPassantCapture)
                                        board[sqPassant] = 0;
                                    // Updated for the next move: the double-step destination, or 0
                                    // if the move was not one.
                                    sqPassant = rootNode.Children[nodeI].SqPassant;
                                    //output
                                    tmpSan = moveForward!='P'?moveForward.ToString():string.Empty;
                                    tmpSan += (char)(96 + (rootNode.Children[nodeI].MoveFrom % 10));
                                    tmpSan += (10 - (rootNode.Children[nodeI].MoveFrom / 10)).ToString();
                                    tmpSan += "-";
                                    tmpSan += isCapture?"x"+removedPiece:string.Empty;
                                    tmpSan += (char)(96 + (sqMoveTo % 10));
                                    tmpSan += (10 - (sqMoveTo / 10)).ToString();
                                    tmpSan += isEPCapture ? "e.p." : string.Empty;
                                    tmpSan += promoteTo != 0 ? promoteTo.ToString() : string.Empty;
                                    tmpSan += sanMoves[sanLength].Contains("+") ? "+" : string.Empty;
                                    tmpSan += sanMoves[sanLength].Contains("#") ? "#" : string.Empty;
                                    // A promotion replaces the pawn with the kind's base plus
                                    // promotionID, as PromotePlayerPawnInternal does.
                                    if (promoteTo != 0)
                                    {
                                        if (promoteTo == 'Q')
                                            board[rootNode.Children[nodeI].MoveTo] = board[rootNode.Children[nodeI].MoveTo] > 0 ? (sbyte)(80 + promotionID--) : (sbyte)(-80 - promotionID--);
                                        else if (promoteTo == 'B')
                                            board[rootNode.Children[nodeI].MoveTo] = board[rootNode.Children[nodeI].MoveTo] > 0 ? (sbyte)(30 + promotionID--) : (sbyte)(-30 - promotionID--);
                                        else if (promoteTo == 'N')
                                            board[rootNode.Children[nodeI].MoveTo] = board[rootNode.Children[nodeI].MoveTo] > 0 ? (sbyte)(20 + promotionID--) : (sbyte)(-20 - promotionID--);
                                        else if (promoteTo == 'R')
                                            board[rootNode.Children[nodeI].MoveTo] = board[rootNode.Children[nodeI].MoveTo] > 0 ? (sbyte)(40 + promotionID--) : (sbyte)(-40 - promotionID--);
                                    }
                                    isMoveValid = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (!isMoveValid)
            {
                Debug.Log("ooops!");
                Debug.Log(sanMoves[sanLength]);
                Debug.Log(sanLength);
                throw new Exception("Illegal Move");
            }
            sanString.Add(tmpSan);
        }

        // If the last move checked, the king of the side now to move is marked: an odd count means
        // white moved last, so black's king is marked.
        if (sanString != null && sanString.Count > 0)
        {
            if (sanString[sanString.Count - 1].Contains("+") || sanString[sanString.Count - 1].Contains("#"))// mate
            {
                if (sanString.Count % 2 != 0)
                    GetKingPosition(Array.IndexOf(board, bKing));
                else
                    GetKingPosition(Array.IndexOf(board, wKing));
                checkedSquare = kingPosition;
                inCheck = true;
                playerCheck = true;
            }
        }
        // myColor is left empty on a normal return.
        myColor = string.Empty;
        return sanString.ToArray();
    }

    public void StopThread()
    {
        // Aborts the worker if one was ever started; isFinished is not changed.
        if (evalThread != null)
        {
            evalThread.Abort();
        }
    }
    #region Properties
    /// <summary>
    /// Setting InCheck or PlayerCheck sets both flags. When the value is true, checkedSquare marks
    /// black's king if gameTurn contains "hite" and white's king otherwise.
    /// </summary>
    public bool InCheck
    {
        get
        {
            return inCheck;
        }
        set
        {
            inCheck = value;
            playerCheck = value;
            if (inCheck)
            {
                if (gameTurn.Contains("hite"))
                    GetKingPosition(Array.IndexOf(board, bKing));
                else
                    GetKingPosition(Array.IndexOf(board, wKing));
                checkedSquare = kingPosition;
            }
        }
    }

    /// <summary>
    /// Uses the same setter behaviour as InCheck.
    /// </summary>
    public bool PlayerCheck
    {
        get
        {
            return playerCheck;
        }
        set
        {
            inCheck = value;
            playerCheck = value;
            if (inCheck)
            {
                if (gameTurn.Contains("hite"))
                    GetKingPosition(Array.IndexOf(board, bKing));
                else
                    GetKingPosition(Array.IndexOf(board, wKing));
                checkedSquare = kingPosition;
            }
        }
    }

    public bool PlayerPassant
    {
        get { return playerPassant; }
        set { playerPassant = value; }
    }

    /// <summary>
    /// True when the last computer move was a castle, as set in GetMoveToPlay.
    /// </summary>
    public bool IsCastle
    {
        get { return isCastle; }
    }

    public bool IsStaleMate
    {
        get { return isStaleMate; }
    }
    public bool Defeated
    {
        get { return defeated; }
        set { defeated = value; }
    }

    public bool IsFinished
    {
        get { return isFinished; }
        set { isFinished = value; }
    }

    /// <summary>
    /// Sets the flag and aborts the worker; evalThread must have been started once, since it is not
    /// tested for null here.
    /// </summary>
    public void SetFinished(bool finished)
    {
        isFinished = finished;
        evalThread.Abort();
    }

    /// <summary>
    /// Returns the live array, not a copy, so any change a caller makes changes the game.
    /// </summary>
    public sbyte[] Board
    {
        get { return board; }
    }

    /// <summary>
    /// 100 idle half-moves by this counter, fifty by each side, count as a draw.
    /// </summary>
    public bool IsDraw()
    {
        return idleMoveCounter >= 100;
    }

    public int IdleMoveCounter
    {
        get { return idleMoveCounter; }
        set { idleMoveCounter = value; }
    } 
    #endregion

    /// <summary>
    /// Scratch board for one-move king-safety tests in the generators, IsCastlePathAttacked and
    /// IsPlayerInCheck; each user clones into it before writing.
    /// </summary>
    private sbyte[] auxBoard;

    private int whiteState;
    private int blackState;
    /// <summary>
    /// The board EvaluateBoard is scoring, which EvaluatePawn and EvaluatePieceMobility also read.
    /// </summary>
    private sbyte[] boardEval;
    private sbyte piecePos;
    private sbyte[] playerAttackPieces;
    private sbyte[] myAttackPieces;
    /// <summary>
    /// Depth limit for GenerateMoveBranchesFromLevel and AlphaBeta, set by each entry point before
    /// it generates.
    /// </summary>
    private int internalTreeDepth;

    private int idleMoveCounter;
    /// <summary>
    /// True only during the look-ahead after a move with no computer side; it makes level-2
    /// children record whether they give check.
    /// </summary>
    private bool checkForCheck;
    /// <summary>
    /// The value AlphaBeta returned at the root, which the played child must equal.
    /// </summary>
    private int bestPlay;
    /// <summary>
    /// False while a worker is computing; set true when UpdateMoveInternal,
    /// PromotePlayerPawnInternal or GetBestMove finishes.
    /// </summary>
    private bool isFinished;
    /// <summary>
    /// Counts down by one per promotion and is added to the kind's base to make each promoted value
    /// unique.
    /// </summary>
    private int promotionID;
    private TreeNode rootNode;
    private bool isCastle;

    private bool inCheck;
    private bool playerCheck;
    private bool nodeInCheck;
    private bool defeated;
    private bool isStaleMate;

    /// <summary>
    /// King values, -90 and 90 from InitMe, passed to Array.IndexOf to find each king.
    /// </summary>
    private sbyte bKing;
    private sbyte wKing;

    /// <summary>
    /// Indices of the move being handled. UpdateMoveInternal, IsPlayValid, the undo and redo
    /// methods all reuse them; in UndoHistoricMove playerFrom is the destination.
    /// </summary>
    private sbyte playerFrom;
    private sbyte playerTo;
    /// <summary>
    /// True when the last move was a pawn double step; passantSquare then holds that pawn's square.
    /// </summary>
    private bool playerPassant;
    public string iPromote;

    /// <summary>
    /// The single worker thread; each entry point that starts a new worker aborts the old one
    /// first.
    /// </summary>
    private Thread evalThread;

    private int wBishopCount;
    private int bBishopCount;
    private sbyte[] myPieces;
    private sbyte[] playerPieces;
    private sbyte[] boardState;

    private TreeNode tmpNode;
    /// <summary>
    /// Built and dropped within each UpdateBoardState call.
    /// </summary>
    private Stack<sbyte> moveHistory;
    private int updateBSCounter;
    private sbyte updateBSFrom;
    private sbyte updateBSTo;

    /// <summary>
    /// Ten letters or y/n flags describing the last move, gameMove from UpdateMoveInternal and
    /// PromotePlayerPawnInternal, myGameMove from GetBestMove, both in the layout described at
    /// UpdateMoveInternal.
    /// </summary>
    public string[] gameMove;
    public string[] myGameMove;
    private int pieceIter;
    private int evalIter;
    private int evalIter2;
    public string sanMove;
    private bool isValidMovePiece;
    private bool isCapturePiece;
    private sbyte pawnIsPassant;
    private bool isPawnCapturePassant;
    private int checkIterI;
    private int checkIterJ;
    private int checkAtPos;
    private int aPieceIter;
    private sbyte whiteCountBE;
    private sbyte blackCountBE;
    private sbyte wKingPosBE;
    private sbyte bKingPosBE;
    private int nPosBE;
    private int iterBE;
    private int alphaBetaTmp;
    private string gameTurn;
    /// <summary>
    /// Index of the pawn that just made a double step, or 0 if none.
    /// </summary>
    public sbyte passantSquare;
    private sbyte validDiff;
    private string[] validPlay;
    private bool playIsValid;
    private string[] updateMovement;
    private bool isPromotion;
    /// <summary>
    /// Square of the pawn an en passant move in IsPlayValidPawn would take, or 0; IsPlayerInCheck
    /// empties it on its clone.
    /// </summary>
    private sbyte captPassant;
    private int nodeI;
    private int nodeJ;
    public bool isToSend;
    private Random rdm;
    /// <summary>
    /// Number of GetBestMove calls since InitMe; evaluation noise stops once it reaches 8.
    /// </summary>
    private int numOfRandoms;
    private sbyte tmpVal;
    private string innerStrPlay;
    /// <summary>
    /// Other moves of the same kind to the same square, collected for SAN disambiguation.
    /// </summary>
    private List<sbyte> disambiguationList;
    private bool isFileUnique;
    private bool isRankUnique;
}
