/*
 * Gives an obstacle a random look and size: one of three sprites for the given map number from the
 * map atlas, and a uniform scale between 20 and 50.
 */
using UnityEngine;

public class MapObject_Obstacle : MonoBehaviour
{
    public Transform Tr;
    public SpriteRenderer Sr;

    private static float Scale_Min = 20;
    private static float Scale_Max = 50;
    private static readonly string ObsName = "ob_";

    public void InitObstacle(int _MapNumber = -1)
    {
        var num = Random.Range(0, 3);
        Sr.sprite
            = MapManager.Instance.MapAtlas
            .GetSprite(ObsName + DefString.Get1StringFrom1Int(_MapNumber) + DefString.Get1StringFrom1Int(num));

        float scale = Random.Range(Scale_Min, Scale_Max);
        Tr.localScale = Vector2.one * scale;
    }
}
