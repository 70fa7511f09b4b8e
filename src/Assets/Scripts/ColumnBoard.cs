/*
 * Holds a fixed grid of tile objects, indexed [column,row] with row 0 at the bottom, and answers
 * movement, placement and matching questions about it. Start fills the grid once, with one tile
 * object per cell. After that only each tile's Type changes. A caller checks moves with
 * IsCoordAvailableForTile or IsCoordinateAvailable and writes a landed piece's colors into cells
 * with PlacePiece. It then asks GetTilesRemovedFromPiecePlacement for runs of three or more, and
 * after emptying those, asks GetPiecesThatWillFallAboveTile for the groups left above them. The
 * static Instance property finds the board by tag and caches it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ColumnBoard : MonoBehaviour {
    /// <summary>
    /// Minimum length of a straight run, counting the tile the search starts from, that
    /// GetTilesToRemove reports.
    /// </summary>
    private const int kNumConnectedToDestroy = 3;
    private static string kTag = "ColumnBoard";
    /// <summary>
    /// The board array below is sized from these values when the instance is created, so changing
    /// them afterwards makes the bounds checks disagree with the array.
    /// </summary>
    public static int kNumCols = 6;
    public static int kNumRows = 12;

    public Transform lowerLeftPos;
    public Transform upperRightPos;
    /// <summary>
    /// Spacing between neighbouring cells in the board's local space; pieces read the same values
    /// so their tiles line up with cells.
    /// </summary>
    public float xOffset;
    public float yOffset;
    public GameObject prefabBoardTile;

    protected static ColumnBoard myInstance;

    /// <summary>
    /// Every entry stays null until CreateBoard runs from Start, so the methods that read cells
    /// assume Start has already run.
    /// </summary>
    private ColumnTile[,] board = new ColumnTile[kNumCols,kNumRows];


    /// <summary>
    /// Resets every cell to Empty without destroying or replacing any tile object.
    /// </summary>
    public void ClearBoard() {
        for (int c = 0; c < kNumCols; c++) {
            for (int r = 0; r < kNumRows; r++) {
                board[c,r].Type = ColumnTile.TileType.Empty;
            }
        }
    }

    
    /// <summary>
    /// Looks up the object tagged "ColumnBoard" on first use and keeps it; that object must carry
    /// this component.
    /// </summary>
    public static ColumnBoard Instance {
        get {
            if (myInstance == null) {
                myInstance = GameObject.FindGameObjectWithTag(kTag).GetComponent<ColumnBoard>();
            }
            return myInstance;
        }

    }

	private void Start () {
        CreateBoard();
	}
	
	private void Update () {
	}
    
    
    /// <summary>
    /// Returns the local position of the cell's tile, or a zero vector when the index is off the
    /// board; it logs on every call.
    /// </summary>
    public Vector3 GetLocalPositionOfTileAtIndex(int c, int r) {
        ColumnTile tile = TileForIndex(c, r);
        Debug.Log("GetLocalPositionOfTileAtIndex C: " + c + " R: " + r + " Pos: " + (tile != null ? tile.transform.localPosition.ToString() : "none"));
        if (tile != null) {
            return tile.gameObject.transform.localPosition;
        }
        return new Vector3();
    }


    /// <summary>
    /// Scans rows from the bottom and compares by reference; row and col are both -1 when the tile
    /// is not a board cell. Note the out order is row first, then column.
    /// </summary>
    public void GetRowAndColumnForTile(ColumnTile tileToFind, out int row, out int col) {
        for (int r = 0; r < kNumRows; r++) {
            for (int c = 0; c < kNumCols; c++) {
                if (board[c,r] == tileToFind) {
                    row = r;
                    col = c;
                    return;
                }
            }
        }

        row = -1;
        col = -1;
    }


    /// <summary>
    /// True only for a cell inside the board whose Type is Empty; a cell above the top row counts
    /// as unavailable here, unlike in IsCoordAvailableForTile.
    /// </summary>
    public bool IsCoordinateAvailable(int xCoord, int yCoord) {
        ColumnTile tileToCheck = TileForIndex(xCoord, yCoord);
        if (tileToCheck == null || tileToCheck.Type != ColumnTile.TileType.Empty) {
            return false;
        }

        return true;

    }

    /// <summary>
    /// Checks each tile of the piece after a shift of (modX, modY); tile i sits at row yCoord + i,
    /// so a piece extends upward from its coordinate. For example, a three-tile piece at (2,10)
    /// with modX 1 tests cells (3,10) and (3,11) and skips row 12, so a piece can slide sideways
    /// while partly above the board.
    /// </summary>
    public bool IsCoordAvailableForTile(int modX, int modY, ColumnPiece pieceToCheck) {
        int numTilesInPiece = pieceToCheck.pieceColumn.Count;
        int newX = pieceToCheck.xCoord + modX;
        int newY = pieceToCheck.yCoord + modY;
        for (int i = 0; i < numTilesInPiece; i++) {
            if (newX < 0 || newX >= kNumCols) {
                return false;
            }

            if (newY + i < 0) {
                return false;
            }

            // This tile is above the board, so it is open, skip it
            if (newY + i >= kNumRows) {
                continue;
            }

            // Invalidate if there is anything in the next row of this
            // piece
            ColumnTile tileToCheck = board[newX, (newY + i)];
            if (tileToCheck.Type != ColumnTile.TileType.Empty) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Copies each piece tile's Type into cell (xCoord, yCoord + i), bottom tile first. It returns
    /// false at the first tile that lands off the board, including above the top row, and tiles
    /// already written stay written.
    /// </summary>
    public bool PlacePiece(ColumnPiece toPlace) {
        for (int i = 0; i < toPlace.pieceColumn.Count; i++) {
            ColumnTile tileToModify = TileForIndex(toPlace.xCoord, toPlace.yCoord + i);
            if (tileToModify != null) {
                tileToModify.Type = toPlace.pieceColumn[i].Type;
            }
            else {
                return false;
            }
        }
        
        return true;
    }

    // This should be called after PlacePiece() to get any connect 3 pieces
    public List<ColumnTile> GetTilesRemovedFromPiecePlacement(ColumnPiece toPlace, List<ColumnTile> excludingTiles) {
        List<ColumnTile> destroyedTiles = new List<ColumnTile>();
        for (int i = 0; i < toPlace.pieceColumn.Count; i++) {
            ColumnTile tileToModify = TileForIndex(toPlace.xCoord, toPlace.yCoord + i);
            if (tileToModify != null) {
                List<ColumnTile> tilesToRemoveForTile = GetTilesToRemove(toPlace.xCoord, toPlace.yCoord + i);
                foreach (ColumnTile tileToRemove in tilesToRemoveForTile) {
                    if (excludingTiles.Contains(tileToRemove) || destroyedTiles.Contains(tileToRemove)) {
                        continue;
                    }
                    destroyedTiles.Add(tileToRemove);
                }
            }
        }

        return destroyedTiles;
    }

    // This returns a list of different pieces which need to fall
    public List<List<ColumnTile>> GetPiecesThatWillFallAboveTile(ColumnTile toFind, List<ColumnTile> toExclude) {
        int foundX = -1;
        int foundY = -1;
        for (int c = 0; c < kNumCols; c++) {
            for (int r = 0; r < kNumRows; r++) {
                if (board[c,r] == toFind) {
                    foundX = c;
                    foundY = r;
                    // This leaves only the row loop, but the column loop cannot match again
                    // because each cell holds its own tile object.
                    break;
                }
            }
        }

        List<List<ColumnTile>> resultingTiles = new List<List<ColumnTile>>();

        List<ColumnTile> currentPiece = new List<ColumnTile>();

        ColumnTile curTile = null;
        for (int i = foundY; i < kNumRows; i++) {
            curTile = board[foundX,i];

            if (curTile.Type == ColumnTile.TileType.Empty || curTile.Type == ColumnTile.TileType.Destroying) {
                if (currentPiece.Count > 0) {
                    resultingTiles.Add(currentPiece);
                    currentPiece = new List<ColumnTile>();

                }
            } else {
                if ( !toExclude.Contains(curTile) ) {
                    currentPiece.Add(curTile);
                }
            }
        }
        if (currentPiece.Count > 0) {
            resultingTiles.Add(currentPiece);
        }

        return resultingTiles;
    }


    // Internal

    protected void CreateBoard() {
        // Instantiates one tile per cell, parents it to the board and places it at (xOffset * c,
        // yOffset * r), so cell (0,0) sits at the board's local origin and higher rows sit further
        // along +y.
        GameObject newObj = null;
        ColumnTile newTile = null;
        for (int c = 0; c < kNumCols; c++) {
            for (int r = 0; r < kNumRows; r++) {
                newObj = (GameObject)Instantiate(prefabBoardTile);
                newTile = newObj.GetComponent<ColumnTile>();
                board[c,r] = newTile;
                newObj.transform.parent = gameObject.transform;
                newObj.transform.localPosition = new Vector3(xOffset * c, yOffset * r, 0);

                newTile.Type = ColumnTile.TileType.Empty;
            }
        }
    }

    /// <summary>
    /// Tests the four lines through the cell: horizontal, vertical and both diagonals. For each
    /// line it counts the start tile plus same-Type neighbours in both directions, and adds the
    /// whole line when the count reaches the threshold. Example: Red at columns 1, 2 and 3,
    /// starting from column 2, finds one to the left and one to the right, which makes three, so
    /// all three are returned. The start tile is added once per qualifying line.
    /// </summary>
    protected List<ColumnTile> GetTilesToRemove(int xIndex, int yIndex) {
        List<ColumnTile> tilesToRemove = new List<ColumnTile>();

        ColumnTile tileToLookFor = TileForIndex(xIndex, yIndex);

        if (tileToLookFor == null) {
            Debug.Log ("Bad Starting Tile Coords X: " + xIndex + " Y: " + yIndex);
            return tilesToRemove;
        }

        // Read after PlacePiece has written the cell, so this is the color just placed.
        ColumnTile.TileType typeToMatch = tileToLookFor.Type;

        // Check horizontal
        int startX = xIndex;
        int startY = yIndex;
        int modX = -1;
        int modY = 0;
        List<ColumnTile> currentTiles = new List<ColumnTile>();
        currentTiles.Add(tileToLookFor);
        currentTiles.AddRange( GetTilesConnectedToTileWithDirectionMods(startX, startY, modX, modY, typeToMatch) );

        modX = 1;
        modY = 0;
        currentTiles.AddRange( GetTilesConnectedToTileWithDirectionMods(startX, startY, modX, modY, typeToMatch) );
        
        if (currentTiles.Count >= ColumnBoard.kNumConnectedToDestroy) {
            tilesToRemove.AddRange(currentTiles);
        }

        // Check vertical
        currentTiles = new List<ColumnTile>();
        currentTiles.Add(tileToLookFor);
        modX = 0;
        modY = -1;
        currentTiles.AddRange( GetTilesConnectedToTileWithDirectionMods(startX, startY, modX, modY, typeToMatch) );
        
        modX = 0;
        modY = 1;
        currentTiles.AddRange( GetTilesConnectedToTileWithDirectionMods(startX, startY, modX, modY, typeToMatch) );

        if (currentTiles.Count >= ColumnBoard.kNumConnectedToDestroy) {
            tilesToRemove.AddRange(currentTiles);
        }

        // check left diagonal
        currentTiles = new List<ColumnTile>();
        currentTiles.Add(tileToLookFor);
        // Up-right, then down-left.
        modX = 1;
        modY = 1;
        currentTiles.AddRange( GetTilesConnectedToTileWithDirectionMods(startX, startY, modX, modY, typeToMatch) );
        modX = -1;
        modY = -1;
        currentTiles.AddRange( GetTilesConnectedToTileWithDirectionMods(startX, startY, modX, modY, typeToMatch) );
        
        if (currentTiles.Count >= ColumnBoard.kNumConnectedToDestroy) {
            tilesToRemove.AddRange(currentTiles);
        }

        // check right diagonal
        currentTiles = new List<ColumnTile>();
        currentTiles.Add(tileToLookFor);
        // Down-right, then up-left.
        modX = 1;
        modY = -1;
        currentTiles.AddRange( GetTilesConnectedToTileWithDirectionMods(startX, startY, modX, modY, typeToMatch) );
        modX = -1;
        modY = 1;
        currentTiles.AddRange( GetTilesConnectedToTileWithDirectionMods(startX, startY, modX, modY, typeToMatch) );

        if (currentTiles.Count >= ColumnBoard.kNumConnectedToDestroy) {
            tilesToRemove.AddRange(currentTiles);
        }

        return tilesToRemove;
    }

    /// <summary>
    /// Steps from the neighbour of the start cell in direction (modX, modY), collecting tiles while
    /// they stay on the board and match typeToMatch. It stops at the first mismatch or edge, and
    /// the start tile is not included.
    /// </summary>
    protected List<ColumnTile> GetTilesConnectedToTileWithDirectionMods(int startX, int startY, int modX, int modY, ColumnTile.TileType typeToMatch) {
        List<ColumnTile> tiles = new List<ColumnTile>();

        int curX, curY;

        ColumnTile curTile = null;
        
        curX = startX + modX;
        curY = startY + modY;
        while ( curX >= 0 && curX < kNumCols && curY >= 0 && curY < kNumRows) {
            curTile = TileForIndex(curX, curY);
            if (curTile != null && curTile.Type == typeToMatch) {
                tiles.Add(curTile);
            } else {
                break;
            }
            
            curX += modX;
            curY += modY;
        }

        return tiles;
    }

    protected bool IsIndexInsideBoard(int xIndex, int yIndex) {
        if (xIndex < 0 || xIndex >= kNumCols) {
            return false;
        }

        if (yIndex < 0 || yIndex >= kNumRows) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null for any index off the board, which lets callers treat such cells as missing
    /// instead of indexing out of range.
    /// </summary>
    protected ColumnTile TileForIndex(int c, int r) {
        if (c < 0 || c >= kNumCols) {
            return null;
        }

        if (r < 0 || r >= kNumRows) {
            return null;
        }

        return board[c,r];
    }
}
