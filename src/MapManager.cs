using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Scene singleton for the 9x9 field: the cells under ObjTr.tr_FieldCells, which of them monsters may use, and
/// the obstacles of the current act.
/// </summary>
public class MapManager : MonoBehaviour
{
    private const string THIS = "MapManager";

    private static MapManager instance;
    public static MapManager Instance { get { return instance; } }

    public SpriteAtlas MapAtlas;
    public Cell[,] Cell = new Cell[GameSetting.Cell_MaxWidth, GameSetting.Cell_MaxHeight];

    private List<MapObject_Obstacle> obstacles = new List<MapObject_Obstacle>();
    private bool cellInitDone = false;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Monsters walking out over an edge of the field turn back.
    /// </summary>
    void FixedUpdate()
    {
        if (Cell[0, 0] == null || GameManager.IsPlaying == false)
            return;

        Vector3 min = Cell[0, 0].transform.position;
        Vector3 max = Cell[GameSetting.Cell_MaxWidth - 1, GameSetting.Cell_MaxHeight - 1].transform.position;

        for (int i = 0; i < MonsterList.LiveMonsterList.Count; i++)
        {
            MonsterCharacter mob = MonsterList.LiveMonsterList[i];
            Vector3 pos = mob.RootObject.m_Transform.position;

            if ((pos.x < min.x && mob.moveDir.x < 0f) || (pos.x > max.x && mob.moveDir.x > 0f))
                mob.MoveDirectionInvert(false);
            if ((pos.y < min.y && mob.moveDir.y < 0f) || (pos.y > max.y && mob.moveDir.y > 0f))
                mob.MoveDirectionInvert(true);
        }
    }

    public void Init()
    {
        AppLoading.Instance.LoadStart(THIS);
        Timing.RunCoroutine(InitCoroutine());
    }

    IEnumerator<float> InitCoroutine()
    {
        Cell[] cells = ObjTr.Instance.tr_FieldCells.GetComponentsInChildren<Cell>(true);

        for (int i = 0; i < cells.Length; i++)
        {
            int x = int.Parse(cells[i].name.Substring(0, 1));
            int y = int.Parse(cells[i].name.Substring(1, 1));
            Cell[x, y] = cells[i];
        }

        obstacles.AddRange(ObjTr.Instance.tr_FieldCells.GetComponentsInChildren<MapObject_Obstacle>(true));

        yield return Timing.WaitForOneFrame;

        AppLoading.Instance.UpdateLoadProgress(THIS, 100f);
    }

    /// <summary>
    /// Readies the cells once, opens every cell without an obstacle and dresses the obstacles for the current act.
    /// </summary>
    public void InitMapTiles()
    {
        if (!cellInitDone)
        {
            foreach (Cell cell in Cell)
                if (cell != null) cell.Init();
            cellInitDone = true;
        }

        foreach (Cell cell in Cell)
        {
            if (cell == null) continue;
            cell.OnAble = cell.GetComponentInChildren<MapObject_Obstacle>(true) == null;
            cell.SpawnAble = true;
        }

        for (int i = 0; i < obstacles.Count; i++)
        {
            obstacles[i].gameObject.SetActive(true);
            obstacles[i].InitObstacle(GameManager.NowActNum);
        }
    }

    /// <summary>
    /// Clears what a round changed: the cells close and the obstacles are put away.
    /// </summary>
    public void ResetMap()
    {
        foreach (Cell cell in Cell)
        {
            if (cell == null) continue;
            cell.OnAble = false;
            cell.SpawnAble = true;
        }

        for (int i = 0; i < obstacles.Count; i++)
            obstacles[i].gameObject.SetActive(false);
    }
}
