/*
 * Drives the help flow. A taken quest left unsolved makes the help button clickable after a delay.
 * The help scene holds a sliding puzzle, and solving it returns to the level with a marker over
 * one remaining object. SolvePuzzle reads the tile positions into a nine-cell board, searches
 * breadth first for a solution and clicks it. Both the scene test and the test that builds a
 * ShiftPuzzle straight from its asset use it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelpTests : GameTest
{
    /// <summary>Clicks the tiles that solve the board, found breadth first from where the tiles stand.</summary>
    void SolvePuzzle()
    {
        // Cells run row by row from the top left, and -1 marks the gap. Tiles sit 1.5 units apart
        // with the centre cell at the origin, so Tile 8 at (0, -1.5) gives row 1 - (-1) = 2 and
        // column 0 + 1 = 1, which is cell 7.
        var board = new int[9];
        for (int i = 0; i < 9; i++) board[i] = -1;
        for (int piece = 0; piece < 8; piece++)
        {
            var p = Find("Tile " + (piece + 1)).transform.localPosition;
            board[(1 - Mathf.RoundToInt(p.y / 1.5f)) * 3 + Mathf.RoundToInt(p.x / 1.5f) + 1] = piece;
        }
        var start = string.Join(",", board);
        // Solved means piece i in cell i with the gap last: 0,1,2,3,4,5,6,7,-1.
        var goal = string.Join(",", Enumerable.Range(0, 8).Append(-1));
        // Each reached board maps to the board before it and the piece that slid, so the path can
        // be walked back from the goal. The start has no parent.
        var previous = new Dictionary<string, (string state, int piece)> { [start] = (null, -1) };
        var queue = new Queue<string>(new[] { start });
        while (!previous.ContainsKey(goal))
        {
            var cells = queue.Dequeue().Split(',').Select(int.Parse).ToArray();
            int gap = System.Array.IndexOf(cells, -1);
            // The cells above and below the gap drop out of the range check. Left and right become
            // -1 at the row edges, so a gap in column 0 cannot wrap into the row before.
            foreach (var cell in new[] { gap - 3, gap + 3, gap % 3 > 0 ? gap - 1 : -1, gap % 3 < 2 ? gap + 1 : -1 }.Where(c => c >= 0 && c < 9))
            {
                var next = (int[])cells.Clone();
                next[gap] = next[cell];
                next[cell] = -1;
                var key = string.Join(",", next);
                if (previous.ContainsKey(key)) continue;
                previous[key] = (string.Join(",", cells), cells[cell]);
                queue.Enqueue(key);
            }
        }
        var moves = new List<int>();
        // Walking back from the goal yields the moves last first, so each is inserted at the
        // front. Breadth first order makes this a shortest sequence.
        for (var s = goal; previous[s].state != null; s = previous[s].state) moves.Insert(0, previous[s].piece);
        foreach (var piece in moves) Do("click Tile " + (piece + 1));
    }

    [Fact]
    public void SolvingThePuzzleSendsTheMarkerToARemainingObject()
    {
        Start();
        Open("Fox");
        TakeQuest("Fox");
        Do("click " + Drawn("Fox")[0], "wait 3");
        // After the quest, waits of 3 and 20 seconds leave the help button off, and 6 more turn it
        // on.
        Do("wait 20");
        Assert.False(Clickable("helpButton"));
        Do("wait 6");
        Assert.True(Clickable("helpButton"));
        Do("click rightButton", "wait 1", "click helpButton", "wait 1");
        Assert.Equal("help", Scene);
        Assert.NotNull(Find("forestBackground"));
        Assert.Null(Find("arcticBackground"));
        Assert.True(Clickable("closeButton"));

        SolvePuzzle();
        Assert.True(Clickable("completedButton"));
        Assert.Null(Find("Frame 1"));
        Assert.True(SaveManager.data.helpSystem.helpUsed);

        Do("click completedButton", "wait 1");
        Assert.Equal("forest", Scene);
        // The panel chosen with rightButton before leaving survives the trip through the help
        // scene.
        Assert.Equal(1, CameraPanel);
        Assert.NotNull(Find("Help marker"));
        Do("wait 2");
        // Single fails the test unless exactly one drawn object lies within 0.1 units of the
        // marker.
        var target = Drawn("Fox").Single(n => Vector2.Distance(Find(n).transform.position, Find("Help marker").transform.position) < 0.1f);
        Do("click " + target, "wait 3");
        Assert.Null(Find("Help marker"));
    }

    [Fact]
    public void ThePuzzleStartsShuffledIgnoresTilesAwayFromTheGapAndRaisesSolvedOnce()
    {
        host = new Host();
        var puzzle = new GameObject("Puzzle").AddComponent<ShiftPuzzle>();
        int solved = 0;
        puzzle.onSolved.AddListener(() => solved++);
        puzzle.Init(Resources.Load<ShiftPuzzleAsset>("Puzzle"));
        var home = Positions();
        Assert.Equal(new Vector3(0, -1.5f, 0), home[7]);
        puzzle.Shuffle(10);
        var shuffled = Positions();
        Assert.NotEqual(home, shuffled);

        var cells = Enumerable.Range(0, 9).Select(c => new Vector2(c % 3 * 1.5f - 1.5f, 1.5f - c / 3 * 1.5f));
        var gap = cells.Single(c => shuffled.All(p => Vector2.Distance(p, c) > 0.1f));
        // Adjacent cells are 1.5 units apart and diagonal ones about 2.12, so a distance above 2
        // picks a tile that does not touch the gap. Clicking it must move nothing.
        var far = shuffled.FindIndex(p => Vector2.Distance(p, gap) > 2f);
        Do("click Tile " + (far + 1));
        Assert.Equal(shuffled, Positions());

        SolvePuzzle();
        // Once solved, the gap is in cell 8, next to Tile 8 and Tile 6, yet these clicks move
        // nothing and onSolved stays at one call.
        Do("click Tile 8", "click Tile 6");
        Assert.Equal(1, solved);
        Assert.Equal(home, Positions());
    }

    static System.Collections.Generic.List<Vector3> Positions()
    {
        return Enumerable.Range(1, 8).Select(i => Find("Tile " + i).transform.localPosition).ToList();
    }

    [Fact]
    public void LeavingTheHelpUnsolvedShowsTheHelpButtonAtOnceOnReturn()
    {
        Start();
        Open("Fox");
        TakeQuest("Fox");
        Do("wait 31", "click helpButton", "wait 1", "click closeButton", "wait 1");
        Assert.Equal("forest", Scene);
        Assert.True(Clickable("helpButton"));
    }

    [Fact]
    public void AnAnimalWithNoPuzzleNeverShowsTheHelpButton()
    {
        Start();
        Finish("Fox");
        Open("Owl");
        TakeQuest("Owl");
        Do("wait 35");
        Assert.False(Clickable("helpButton"));
    }
}
