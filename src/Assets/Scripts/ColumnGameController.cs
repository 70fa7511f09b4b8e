using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// Runs one round: a single player piece falls at a time. On landing, a coroutine resolves matches
/// and cascades before the next piece spawns.
/// </summary>
public class ColumnGameController : MonoBehaviour {
    private const float kNormalFall = 0.25f;
    private const float kQuickFall = 0.05f;

    /// <summary>
    /// Pieces drop half a row per tick. At kNormalFall that is two ticks, or 0.5 s, per row.
    /// </summary>
    private const float kFallTilePercentageAmount = 0.5f;
    private const int kStartGameNumPieces = 6;



    public ColumnPiece curPiece;
    public ColumnBoard board;
    public ColumnPiece prefabPiece;
    public tk2dTextMesh textNumPiecesLeft;
    public ColumnPiece nextPiece;
    public GameObject objectGameOverParent;

    private int numPiecesLeft;

    private bool started;
    private bool isGameOver;

    private float lastFallUpdateTimestamp = -1;
    private float timePerFallTick = kNormalFall;

    protected List<ColumnPiece> piecesFalling = new List<ColumnPiece>();

    private float lastInputTimestamp = -1;
    private float inputTimeDelay = kNormalFall;

	private void Start () {
        
	}
	
	private void Update () {
        if (isGameOver) {
            if (Input.anyKeyDown) {
                Application.LoadLevel("TitleScreenStack");
            }
            return;
        }

        // The game begins on the first Update rather than in Start, and begins again after a game
        // over only once started is reset.
        if (!started && !isGameOver) {
            StartGame();
        }
        
        if (Input.GetButtonDown("Button1") && curPiece != null) {
            curPiece.SwitchPieceForwards();
        }

        if (Input.GetButtonDown("Button2") && curPiece != null) {
            curPiece.SwitchPieceBackwards();
        }

        if (Input.GetButtonDown("Reset")) {
            Application.LoadLevel("MainMenu");    
        }


        // Holding left or right repeats one-column moves every inputTimeDelay. Releasing the key
        // resets the timer to -1, so the next press moves at once.
        if (curPiece != null && Input.GetAxisRaw("Horizontal") < -0.1f) {
            int curX = curPiece.xCoord;
            if (curX > 0) {
                if (Time.time - lastInputTimestamp > inputTimeDelay) {
                    // Move us to the left, as long as the entire piece can move left by 1 in x

                    if (board.IsCoordAvailableForTile(-1, 0, curPiece)) {
                        curPiece.MoveByTilePercentage( -1.0f, 0);
                    }

                    lastInputTimestamp = Time.time;
                }
            }
        } else if (curPiece != null && Input.GetAxisRaw("Horizontal") > 0.1f) {
            int curX = curPiece.xCoord;
            if (curX < ColumnBoard.kNumCols - 1) {
                if (Time.time - lastInputTimestamp > inputTimeDelay) {
                    // Move to the right, as long as the entire piece can move right by 1 in x
                    if (board.IsCoordAvailableForTile(1, 0, curPiece)) {
                        curPiece.MoveByTilePercentage( 1.0f, 0);
                    }
                    lastInputTimestamp = Time.time;
                }
            }
        } else {
            // Resets any locking from either arrow key being held down
            // after we stop holding the button down
            lastInputTimestamp = -1;
        }

        // Holding up matches neither branch, so the current fall speed is kept.
        if (Input.GetAxisRaw("Vertical") < -0.1f) {
            timePerFallTick = kQuickFall;
        } else if (Input.GetAxisRaw("Vertical") < 0.1f && Input.GetAxisRaw("Vertical") > -0.1f) {
            timePerFallTick = kNormalFall;
        }



        // A timestamp of -1 pauses falling while a landing resolves. It stays -1 after a game
        // over, because no new piece resets it, and this also keeps the null curPiece from being
        // read.
        if (lastFallUpdateTimestamp > 0 && (Time.time - lastFallUpdateTimestamp) > timePerFallTick) {
            // Remember the current coordinates, then move the piece down
            // to test for the ability to move

            int testX = curPiece.xCoord;
            int testY = curPiece.yCoord;
            curPiece.MoveByTilePercentage(0, -kFallTilePercentageAmount);
            lastFallUpdateTimestamp = Time.time;

            // The integer row changes only when yPerCoord drops past an integer, which is every
            // other half step. Only the bottom tile's cell is tested, because the tiles above it
            // follow down the same column.
            if (testX != curPiece.xCoord || testY != curPiece.yCoord) {
                if (!board.IsCoordinateAvailable(curPiece.xCoord, curPiece.yCoord)) {
                    // If this coordinate is taken, move the piece back up, so we
                    // have an actual integer coordinate
                    curPiece.SetCoordinate(testX, testY);

                    lastFallUpdateTimestamp = -1;
                    StartCoroutine( HandleUserPiecePlacement(curPiece) );
                }
            }
        }

        
    }

    protected void StartGame() {
        objectGameOverParent.gameObject.SetActiveRecursively(false);

        isGameOver = false;
        started = true;
        board.ClearBoard();
        numPiecesLeft = kStartGameNumPieces;
        GenerateNextTile();
        GenerateNewCurrentTile();
    }

    /// <summary>
    /// Each call uses one piece from the bank. Starting at 6, the label reads 4 once the first
    /// piece is in play: one count goes to the preview and one to the active piece. At zero the
    /// preview is hidden.
    /// </summary>
    protected void GenerateNextTile() {
        numPiecesLeft--;
        if (numPiecesLeft <= 0) {
            nextPiece.gameObject.SetActiveRecursively(false);
            numPiecesLeft = 0;
        } else {
            nextPiece.gameObject.SetActiveRecursively(true);
            nextPiece.SetStandardPieceRandomly();
        }
        
        
        textNumPiecesLeft.text = numPiecesLeft.ToString();
        textNumPiecesLeft.Commit();
    }
    
    /// <summary>
    /// A game over happens here once the bank is empty. A full top row loads the crash scene
    /// instead.
    /// </summary>
    protected void GenerateNewCurrentTile() {

        if (numPiecesLeft <= 0) {
            ShowGameOver();
            return;
        }

        // Destroy is deferred to the end of the frame, so the old piece may still be drawn this
        // frame.
        if (curPiece != null) {
            Destroy(curPiece.gameObject);
        }


        GameObject newCurPieceObj = (GameObject)Instantiate(prefabPiece.gameObject);
        curPiece = newCurPieceObj.GetComponent<ColumnPiece>();
        curPiece.gameObject.SetActiveRecursively(true);
        curPiece.SetPieceFromPiece(nextPiece);
        curPiece.transform.parent = board.transform;

        // Find open spot on the board for new tile
        List<int> indicesTest = new List<int>();
        for (int c = 0; c < ColumnBoard.kNumCols; c++) {
            if (board.IsCoordinateAvailable(c, ColumnBoard.kNumRows - 1)) {
                indicesTest.Add(c);
            }
        }
        if (indicesTest.Count <= 0) {
            ShowCrashScreen();
            return;    
        }

        // Pick a random open slot at top and put the new current tile there
        int xIndex = indicesTest[UnityEngine.Random.Range(0, indicesTest.Count)];
        int yIndex = ColumnBoard.kNumRows - 1;

        curPiece.SetCoordinate(xIndex, yIndex);

        // Move the piece slightly towards the camera so it draws above the board
        Vector3 pos = curPiece.transform.localPosition;
        // Keeps the piece in front of the board tiles; the layout code preserves z.
        pos.z -= 0.1f;
        curPiece.transform.localPosition = pos;

        lastFallUpdateTimestamp = Time.time;

        GenerateNextTile();
    }


    protected void ShowGameOver() {
        isGameOver = true;
        started = false;
        objectGameOverParent.gameObject.SetActiveRecursively(true);
    }

    protected void ShowCrashScreen() {
        isGameOver = true;
        started = false;
        Application.LoadLevel("ColumnsCrash");
    }

    /// <summary>
    /// Spans many frames while Update keeps running. Update skips all piece input because curPiece
    /// is null here.
    /// </summary>
    protected IEnumerator HandleUserPiecePlacement(ColumnPiece toPlace) {
        // We can place this piece, so we should check for any pieces
        // in a row, destroy them, and then make them fall groupings,
        // repeating until we have nothing more to destroy

        if (!board.PlacePiece(curPiece)) {
            ShowCrashScreen();
            yield break;
        }

        // We clear out the currently floating piece, so we can move forward
        // with the next round of the game loop
        float fallingPiecesLastTimestampFall = Time.time;
        bool arePiecesFalling = true;
        // The landed piece is queued with numPiecesFalling at 0. The first pass therefore skips
        // the fall loop and goes straight to the match check.
        piecesFalling.Add(curPiece);
        curPiece = null;

        int numPiecesFalling = 0;
        int totalNumPiecesDestroyed = 0;
        while (arePiecesFalling) {
            
            while (numPiecesFalling > 0) {
                // Check for time to move down
                if (Time.time - fallingPiecesLastTimestampFall > timePerFallTick) {
                    // Spin through the falling pieces, marking any1 that is done falling
                    // as inactive, so they hide from view, later they will be destroyed
                    foreach (ColumnPiece fallingPiece in piecesFalling) {
                        // Pieces that landed earlier in this cycle are inactive and are skipped.
                        if (!fallingPiece.gameObject.active) {
                            continue;
                        }
                        
                        int prevX = fallingPiece.xCoord;
                        int prevY = fallingPiece.yCoord;
                        fallingPiece.MoveByTilePercentage(0, -kFallTilePercentageAmount);
                        
                        if (!board.IsCoordinateAvailable(fallingPiece.xCoord, fallingPiece.yCoord)) {
                            fallingPiece.SetCoordinate(prevX, prevY);
                            
                            if (!board.PlacePiece(fallingPiece)) {
                                ShowCrashScreen();
                                yield break;
                            }

                            // Waits one frame after each landing, so landings in the same tick
                            // resolve over successive frames.
                            yield return null;
                            
                            numPiecesFalling--;
                            fallingPiece.gameObject.SetActiveRecursively(false);
                        }
                    }

                    fallingPiecesLastTimestampFall = Time.time;
                } else {
                    // Just wait 1 frame
                    yield return null;
                }
            }
            
            /*
                All pieces are done falling for this cycle, now see if we destroyed anything
                (Placed a piece in connect3 formation) so we can break all the pieces apart,
                drop those that are holding them, and then destroy again on the next cycle
            */
            
            // Find any tiles which were removed from setting any piece that's falling,
            // Do not remove the same row twice
            List<ColumnTile> tilesThatWillBeRemoved = new List<ColumnTile>();
            // Passing the growing list as the exclusion set keeps each removed tile once across
            // all the pieces.
            foreach (ColumnPiece toGetDestroyedPiecesFor in piecesFalling) {
                tilesThatWillBeRemoved.AddRange( 
                    board.GetTilesRemovedFromPiecePlacement(toGetDestroyedPiecesFor, tilesThatWillBeRemoved)
                );

                // Destroy any pieces now which were successfully added to the board.
                // On the next cycle through this while loop
                // it will fire off a new cycle of checking for destroyed and falling pieces
                toGetDestroyedPiecesFor.gameObject.SetActiveRecursively(false);
                // The piece's own tiles are only visuals; the board tiles now hold their types.
                DestroyImmediate(toGetDestroyedPiecesFor.gameObject);
            }
            
            // Calculate the amount of new pieces we have to add to the bank
            totalNumPiecesDestroyed += tilesThatWillBeRemoved.Count;
            // Removing 3 tiles adds 1 piece, 4 adds 3 and 5 adds 5. Fewer than 3 clamps to 0. The
            // count is summed over the whole cycle, so two separate triples (6 tiles) add 7.
            numPiecesLeft += Mathf.Max(0, (tilesThatWillBeRemoved.Count - 2) * 2 - 1);
            
            // Mark our destroyed tiles with a destroying tile type, so we can tell
            // them to flash to indicate animation for destruction
            foreach (ColumnTile toBeDestroyed in tilesThatWillBeRemoved) {
                toBeDestroyed.Type = ColumnTile.TileType.Destroying;
            }
            
            // If we have destroyed tiles, hold the flash state for 1 second, then flash back to normal
            if (tilesThatWillBeRemoved.Count > 0) {
                yield return new WaitForSeconds(1.0f);
            }
            
            // Mark the the tiles as empty now, so we can get a grouping of new falling pieces on the next round
            foreach (ColumnTile toBeDestroyed in tilesThatWillBeRemoved) {
                toBeDestroyed.Type = ColumnTile.TileType.Empty;
            }
            
            // New falling pieces are being created, so wipe out the old ones
            piecesFalling.Clear();

            // Track tiles which we add to the falling pieces, so we don't accidently
            // add them twice in our tile scanning below
            List<ColumnTile> tilesInAPiece = new List<ColumnTile>();
            // We have to look through any tiles which were separated from other pieces
            // We look starting at the bottom, so we get a cluster of tiles that should actually fall
            foreach (ColumnTile toBeDestroyed in tilesThatWillBeRemoved) {
                // The removed tiles are Empty by now, so each group starts above the gap.
                List<List<ColumnTile>> fallingTileGroupings = board.GetPiecesThatWillFallAboveTile(toBeDestroyed, tilesInAPiece);
                foreach (List<ColumnTile> toCreatePieceFor in fallingTileGroupings) {
                    if (toCreatePieceFor.Count <= 0) {
                        continue;
                    }
                    
                    // If this piece has already been handled by being assigned to another
                    // piece, just continue, so we don't have floating or double tiles
                    bool tilesAlreadyAdded = false;
                    foreach (ColumnTile toCheckIfAlreadyAdded in toCreatePieceFor) {
                        if (tilesInAPiece.Contains(toCheckIfAlreadyAdded)) {
                            tilesAlreadyAdded = true;
                            break;
                        }
                    }
                    if (tilesAlreadyAdded) {
                        continue;
                    }
                    
                    // Create the new piece
                    GameObject newPieceObj = (GameObject)Instantiate(prefabPiece.gameObject);
                    newPieceObj.transform.parent = board.transform;
                    ColumnPiece newPieceComp = newPieceObj.GetComponent<ColumnPiece>();
                    if (newPieceComp != null) {
                        newPieceComp.SetPieceFromList(toCreatePieceFor);
                        
                        // Position the piece at the position of its first tile
                        int newPieceRow = -1;
                        int newPieceCol = -1;
                        // Groups are ordered bottom to top, so tile 0 is the lowest. This matches
                        // the piece layout, where tile i sits at yCoord+i.
                        board.GetRowAndColumnForTile(toCreatePieceFor[0], out newPieceRow, out newPieceCol);
                        
                        newPieceComp.SetCoordinate(newPieceCol, newPieceRow);
                        
                        
                        piecesFalling.Add(newPieceComp);
                        
                        // Empties the source cells so the new piece does not collide with its own
                        // former tiles.
                        foreach (ColumnTile toClear in toCreatePieceFor) {
                            toClear.Type = ColumnTile.TileType.Empty;
                        }
                        
                        tilesInAPiece.AddRange(toCreatePieceFor);
                    }
                }
            }

            numPiecesFalling = piecesFalling.Count;
            fallingPiecesLastTimestampFall = Time.time;
            
            // If no pieces are falling after destroying them, we are done, and there is nothing more
            // to do, and we can stop the loop, and generate a new piece for the user
            if (numPiecesFalling == 0) {
                arePiecesFalling = false;
            }
        }
        
        GenerateNewCurrentTile();
    }



}
