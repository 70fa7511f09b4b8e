/*
 * A vertical column of tiles that moves over the board as one unit, with pieceColumn[0] at the
 * bottom and each later tile one yOffset higher. Its cell is held twice. The fractional xPerCoord
 * and yPerCoord carry smooth falling, and the integer xCoord and yCoord are their floors, which
 * the board uses for collision and placement. Every move or reorder ends in
 * MoveAndLayoutTileToCoordinates, which places the piece by the board's offsets and restacks its
 * tiles. Content can be randomized, copied from another piece or rebuilt from board tiles, and the
 * board singleton supplies offsets and the tile prefab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ColumnPiece : MonoBehaviour {
    private const int kNumTilesPerPiece = 3;

    public List<ColumnTile> pieceColumn;

    /// <summary>
    /// Integer cell of the bottom tile; the tile at index i occupies row yCoord + i.
    /// </summary>
    public int xCoord = 0;
    public int yCoord = 0;

    // Precise along fractional coordinates
    public float xPerCoord = 0;
    public float yPerCoord = 0;

	private void Start () {
	}
	
	private void Update () {
	}

    
    public override string ToString() {
        string output = "[ColumnPiece] X: " + xPerCoord + " Y: " + yPerCoord;
        foreach (ColumnTile tile in pieceColumn) {
            output = output + " Tile-" + tile.Type;
        }
        
        return output;
    }
    
    /// <summary>
    /// Sets both the integer and fractional coordinates to whole values, discarding any partial
    /// fall in progress.
    /// </summary>
    public void SetCoordinate(int newXCoord, int newYCoord) {
        xCoord = newXCoord;
        yCoord = newYCoord;
        
        xPerCoord = xCoord;
        yPerCoord = yCoord;
        
        MoveAndLayoutTileToCoordinates();
    }
    
    /// <summary>
    /// Adds a fraction of a cell and floors to get the integer cell. For example, falling 0.5 per
    /// call from y 11 gives 10.5 (cell 10), then 10.0 (still cell 10), then 9.5 (cell 9), so the
    /// integer row changes every second call.
    /// </summary>
    public void MoveByTilePercentage(float xPer, float yPer) {
        xPerCoord += xPer;
        yPerCoord += yPer;
        
        // Snap incorrect floating point rounding here
        if (xPerCoord - Mathf.FloorToInt(xPerCoord) > 0.99f) {
            xPerCoord = Mathf.RoundToInt(xPerCoord);
        }
        if (yPerCoord - Mathf.FloorToInt(yPerCoord) > 0.99f) {
            yPerCoord = Mathf.RoundToInt(yPerCoord);
        }
        
        
        // Flooring also rounds negative values down, so y -0.5 gives yCoord -1, below the board.
        xCoord = Mathf.FloorToInt(xPerCoord);
        yCoord = Mathf.FloorToInt(yPerCoord);
        
        MoveAndLayoutTileToCoordinates();
    }

    /// <summary>
    /// Rebuilds the piece as exactly three new tiles only when the count differs, destroying the
    /// old ones; in every case it then gives each tile a random color.
    /// </summary>
    public void SetStandardPieceRandomly() {
        // Reset the piece to 3 tiles, if it is bad
        if (pieceColumn.Count != kNumTilesPerPiece) {
            foreach (ColumnTile tile in pieceColumn) {
                Destroy(tile.gameObject);
            }
            pieceColumn.Clear();
            
            Vector3 pos = transform.localPosition;
            float yOffset = ColumnBoard.Instance.yOffset;
            // Create new tiles
            for (int i = 0; i < kNumTilesPerPiece; i++) {
                GameObject newObj = (GameObject)Instantiate(ColumnBoard.Instance.prefabBoardTile);
                ColumnTile newTile = newObj.GetComponent<ColumnTile>();
                newTile.transform.parent = transform;
                pos = new Vector3();
                pos.x = 0;
                // Tiles stack upward one board row apart, matching the layout
                // MoveAndLayoutTileToCoordinates applies.
                pos.y = i * yOffset;
                
                newTile.transform.localPosition = pos;
                pieceColumn.Add(newTile);
            }
        }
        
        // Set tiles to random colors
        for (int i = 0; i < kNumTilesPerPiece; i++) {
            pieceColumn[i].SetRandomly();
        }
    }
    
    /// <summary>
    /// Reuses the existing tile objects when the counts match and rebuilds them only otherwise. It
    /// then copies the Types index by index, so the bottom-to-top order of the source is kept.
    /// </summary>
    public void SetPieceFromPiece(ColumnPiece toPlace) {
        if (pieceColumn.Count != toPlace.pieceColumn.Count) {
            foreach (ColumnTile tile in pieceColumn) {
                Destroy(tile.gameObject);
            }
            pieceColumn.Clear();
            
            Vector3 pos = transform.localPosition;
            float yOffset = ColumnBoard.Instance.yOffset;
            // Create new tiles
            for (int i = 0; i < toPlace.pieceColumn.Count; i++) {
                GameObject newObj = (GameObject)Instantiate(ColumnBoard.Instance.prefabBoardTile);
                ColumnTile newTile = newObj.GetComponent<ColumnTile>();
                newTile.transform.parent = transform;
                pos = new Vector3();
                pos.x = 0;
                pos.y = i * yOffset;
                
                newTile.transform.localPosition = pos;
                pieceColumn.Add(newTile);
            }
        }
        
        // Set tiles to same color
        for (int i = 0; i < toPlace.pieceColumn.Count; i++) {
            pieceColumn[i].Type = toPlace.pieceColumn[i].Type;
        }
    }
    
    /// <summary>
    /// Always destroys the current tiles and makes new ones that copy only the Type of each given
    /// tile, so the given tiles themselves stay where they are.
    /// </summary>
    public void SetPieceFromList(List<ColumnTile> tilesToUse) {
        foreach (ColumnTile tile in pieceColumn) {
            Destroy(tile.gameObject);
        }
        pieceColumn.Clear();
        
        foreach (ColumnTile tileToUse in tilesToUse) {
            GameObject newObj = (GameObject)Instantiate(ColumnBoard.Instance.prefabBoardTile);
            ColumnTile newTile = newObj.GetComponent<ColumnTile>();
            newTile.transform.parent = transform;
            // All new tiles start at the piece origin; they are stacked by the next
            // MoveAndLayoutTileToCoordinates, for example through SetCoordinate.
            newTile.transform.localPosition = new Vector3();
            newTile.Type = tileToUse.Type;
            
            pieceColumn.Add(newTile);
        }
    }
    
    /// <summary>
    /// Rotates the colors so the bottom tile moves to the top, for example [A, B, C] becomes [B, C,
    /// A]; the relayout makes the change visible.
    /// </summary>
    public void SwitchPieceForwards() {
        if (pieceColumn.Count <= 0) {
            Debug.Log("ColumnPiece.SwitchPieceForward() - Unable to apply action, there are 0 tiles in this piece: " + name);
            return;
        }
        
        ColumnTile lastTile = pieceColumn[0];
        for (int i = 1; i < pieceColumn.Count; i++) {
            pieceColumn[i - 1] = pieceColumn[i];
        }
        pieceColumn[pieceColumn.Count - 1] = lastTile;
        
        MoveAndLayoutTileToCoordinates();
    }
    
    /// <summary>
    /// Rotates the other way, so the top tile moves to the bottom: [A, B, C] becomes [C, A, B].
    /// </summary>
    public void SwitchPieceBackwards() {
        if (pieceColumn.Count <= 0) {
            Debug.Log("ColumnPiece.SwitchPieceForward() - Unable to apply action, there are 0 tiles in this piece: " + name);
            return;
        }
        
        ColumnTile lastTile = pieceColumn[pieceColumn.Count - 1];
        for (int i = pieceColumn.Count - 2; i >= 0; i--) {
            pieceColumn[i + 1] = pieceColumn[i];
        }
        pieceColumn[0] = lastTile;
        
        MoveAndLayoutTileToCoordinates();
    }



    // Internal

    protected void MoveAndLayoutTileToCoordinates() {
        // Places the piece at (xPerCoord * xOffset, yPerCoord * yOffset) and keeps its current z.
        // It then positions each tile by its list index, which is how a rotation shows on screen.
        if (pieceColumn.Count <= 0) {
            Debug.Log("ColumnPiece.MoveTileToUpdatedCoordinates() - Unable to apply movement, there are 0 tiles in this piece: " + name);
            return;
        }        
        float xOffset = ColumnBoard.Instance.xOffset;
        float yOffset = ColumnBoard.Instance.yOffset;
        Vector3 newPos;
        
        newPos = transform.localPosition;
        newPos.x = xPerCoord * xOffset;
        newPos.y = yPerCoord * yOffset;
        transform.localPosition = newPos;
        
        
        // Position the individual tiles relative to the piece object
        for (int i = 0; i < pieceColumn.Count; i++) {
            newPos.x = 0;
            newPos.y = i * yOffset;
            pieceColumn[i].transform.localPosition = newPos;
        }
    }
}
