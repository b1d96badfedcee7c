/*
 * A cell in a 9×9 map grid that also provides a greedy path search. Init reads X and Y from the
 * cell's two-character name unless a position was already set, then collects up to eight
 * neighbours from MapManager's Cell array. Get_Path steps to the cheapest passable neighbour not
 * yet on the path and stops at the end cell or at a dead end. The returned list excludes the start
 * cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cell : MonoBehaviour
{
    public Transform Transform;
    public bool PostionSetDone;
    public bool OnAble = false;
    public int X;
    public int Y;
    public bool SpawnAble;

    public List<Cell> AdjacentCells = new List<Cell>();

    void Awake()
    {
        Transform = GetComponent<Transform>();
    }

    public void Init()
    {
        if (!PostionSetDone)
        {
            // A name such as "37" gives X = 3 and Y = 7; only the first two characters are read,
            // one digit each.
            X = int.Parse(this.name.Substring(0, 1));
            Y = int.Parse(this.name.Substring(1, 1));
        }

        // Yields 3 neighbours for a corner, 5 for an edge and 8 inside; AdjacentCells is appended
        // to and never cleared, so each further Init call adds duplicates.
        for (int _x = X - 1; _x <= X + 1; _x++)
        {
            if (_x < 0 || _x >= 9)
            {
                continue;
            }

            for (int _y = Y - 1; _y <= Y + 1; _y++)
            {
                if (_y < 0 || _y >= 9)
                {
                    continue;
                }

                if (_x == X && _y == Y)
                {
                    continue;
                }

                AdjacentCells.Add(MapManager.Instance.Cell[_x, _y]);
            }
        }

        PostionSetDone = true;
        SpawnAble = true;
    }

    public List<Cell> Get_Path(Cell _start, Cell _end)
    {
        List<Cell> _path = new List<Cell>();
        Cell _center = _start;
        Cell _next = _start.Get_NextCell(ref _path, _start, _end);
        // Null means the start has no passable, unvisited neighbour, so an empty path is returned.
        if (_next == null)
        {
            return _path;
        }

        if (_next == _end)
        {
            _path.Add(_next);
            return _path;
        }

        _path.Add(_next);
        _center = _next;

        while (true)
        {
            _next = Get_NextCell(ref _path, _center, _end);

            if (_next == null)
            {
                break;
            }

            _path.Add(_next);

            _center = _next;
            if (_next == _end)
            {
                break;
            }
        }

        return _path;
    }

    int Get_MoveCostValue(Cell _center, Cell _end)
    {
        int _value;

        // Cost is the Manhattan distance from this candidate to the end × 10, plus 10 for a
        // straight step from the centre or 14 for a diagonal; a candidate at (2,3) from (1,2)
        // toward (5,3) gives 30 + 14 = 44.
        int _a = Mathf.Abs(_end.X - X) * 10 + Mathf.Abs(_end.Y - Y) * 10;
        int _b = (Mathf.Abs(_center.X - X) == 0 || Mathf.Abs(_center.Y - Y) == 0) ? 10 : 14;

        _value = _a + _b;


        return _value;
    }

    Cell Get_NextCell(ref List<Cell> _path, Cell _prev, Cell _end)
    {
        int _minValue = int.MaxValue;
        int _minValIndex = -1;

        for (int _i = 0; _i < _prev.AdjacentCells.Count; _i++)
        {
            // The end cell is taken as soon as it is adjacent, even when its OnAble is false.
            if (_prev.AdjacentCells[_i] == _end)
            {
                return _prev.AdjacentCells[_i];
            }

            if (_prev.AdjacentCells[_i].OnAble == false)
            {
                continue;
            }

            if (_path.Contains(_prev.AdjacentCells[_i]))
            {
                continue;
            }

            int _calcValue = _prev.AdjacentCells[_i].Get_MoveCostValue(_prev, _end);

            // Strict comparison, so on equal costs the earlier neighbour in list order wins.
            if (_minValue > _calcValue)
            {
                _minValue = _calcValue;
                _minValIndex = _i;
            }
        }

        _minValue = int.MaxValue;

        if (_minValIndex == -1)
        {
            return null;
        }

        return _prev.AdjacentCells[_minValIndex];
    }
}
