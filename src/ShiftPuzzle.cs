using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A sliding-tile board: columns by rows cells, one sprite a piece in solved order; the last cell
/// is the gap.
/// </summary>
[CreateAssetMenu]
public class ShiftPuzzleAsset : ScriptableObject
{
    public int columns = 3;
    public int rows = 3;
    public List<Sprite> pieces;
}

/// <summary>
/// Lays out the pieces of a ShiftPuzzleAsset as clickable tiles; a tile beside the gap slides into
/// it, and onSolved is raised once, when every piece is home.
/// </summary>
public class ShiftPuzzle : MonoBehaviour
{
    public float tileSize = 1.5f;
    public UnityEvent onSolved;

    ShiftPuzzleAsset asset;
    // piece number at each cell, -1 at the gap
    int[] board;
    int gap;
    List<ShiftPuzzleTile> tiles = new List<ShiftPuzzleTile>();
    bool solved;

    public void Init(ShiftPuzzleAsset asset)
    {
        this.asset = asset;
        solved = false;
        board = new int[asset.columns * asset.rows];
        gap = board.Length - 1;

        for (int i = 0; i < board.Length; i++)
        {
            board[i] = i == gap ? -1 : i;
        }

        for (int i = 0; i < gap; i++)
        {
            var go = new GameObject("Tile " + (i + 1));
            go.transform.SetParent(transform, false);
            go.AddComponent<SpriteRenderer>().sprite = asset.pieces[i];
            go.AddComponent<Collider2D>();
            var tile = go.AddComponent<ShiftPuzzleTile>();
            tile.puzzle = this;
            tile.piece = i;
            tiles.Add(tile);
        }

        PlaceTiles();
    }

    /// <summary>
    /// Makes that many random legal moves, none undoing the one before.
    /// </summary>
    public void Shuffle(int steps)
    {
        int previousGap = -1;
        for (int s = 0; s < steps; s++)
        {
            var cells = Neighbours(gap);
            cells.Remove(previousGap);
            previousGap = gap;
            Slide(cells[Random.Range(0, cells.Count)]);
        }

        PlaceTiles();
    }

    public void Move(ShiftPuzzleTile tile)
    {
        int cell = System.Array.IndexOf(board, tile.piece);
        if (solved || !Neighbours(gap).Contains(cell)) return;

        Slide(cell);
        PlaceTiles();

        for (int i = 0; i < board.Length - 1; i++)
        {
            if (board[i] != i) return;
        }

        solved = true;
        onSolved.Invoke();
    }

    void Slide(int cell)
    {
        board[gap] = board[cell];
        board[cell] = -1;
        gap = cell;
    }

    List<int> Neighbours(int cell)
    {
        var cells = new List<int>();
        int column = cell % asset.columns;
        int row = cell / asset.columns;
        if (column > 0) cells.Add(cell - 1);
        if (column < asset.columns - 1) cells.Add(cell + 1);
        if (row > 0) cells.Add(cell - asset.columns);
        if (row < asset.rows - 1) cells.Add(cell + asset.columns);
        return cells;
    }

    void PlaceTiles()
    {
        for (int cell = 0; cell < board.Length; cell++)
        {
            if (board[cell] == -1) continue;

            tiles[board[cell]].transform.localPosition = new Vector3(
                (cell % asset.columns - (asset.columns - 1) * 0.5f) * tileSize,
                ((asset.rows - 1) * 0.5f - cell / asset.columns) * tileSize,
                0);
        }
    }
}

public class ShiftPuzzleTile : MonoBehaviour, IPointerClickHandler
{
    public ShiftPuzzle puzzle;
    public int piece;

    public void OnPointerClick(PointerEventData eventData)
    {
        puzzle.Move(this);
    }
}
