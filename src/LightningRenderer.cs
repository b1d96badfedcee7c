/*
 * Every physics step, draws a jittered lightning line from Start_Point to Target_Point and moves
 * TR to the target. With no target, all points collapse onto the start and TR is hidden.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LightningRenderer : MonoBehaviour
{
    public Transform Start_Point;
    public Transform Target_Point;
    public LineRenderer LR;
    public Transform TR;
    public float Factor;
    public int Count;

    public void SetTarget(Transform Target)
    {
        Target_Point = Target;
        TR.gameObject.SetActive(Target_Point != null);
    }
    
    private void Show()
    {
        if(Target_Point == null)
        {
            TR.gameObject.SetActive(false);
            for(int i =0; i < LR.positionCount; ++i)
            {
                LR.SetPosition(i, Start_Point.position);
            }
            return;
        }
        
        for (int i = 0; i < LR.positionCount; ++i)
        {
            if(i == 0)
            {
                LR.SetPosition(i, Start_Point.position);
            }
            else if (i == LR.positionCount - 1)
            {
                LR.SetPosition(i, Target_Point.position);
            }
            else
            {

                // Interior point i sits at fraction i/positionCount along the line; with 10
                // points, point 8 is at 0.8, and the last point is the target itself.
                float x = Mathf.Lerp(Start_Point.position.x, Target_Point.position.x, i / (float)LR.positionCount);
                float y = Mathf.Lerp(Start_Point.position.y, Target_Point.position.y, i / (float)LR.positionCount);
                Vector2 weight = new Vector2(x, y);
                // Jitter radius grows by Factor per step away from the nearer end: with 10 points
                // and Factor 0.5, point 1 gets 1.5, point 5 gets 3.5 and point 8 gets 1.5.
                if (i <= LR.positionCount / 2)
                {
                    weight += Random.insideUnitCircle * (1 + i * Factor);
                }
                else
                {
                    weight += Random.insideUnitCircle * (1 + (LR.positionCount - 1 - i) * Factor);
                }

                LR.SetPosition(i, weight);
            }
        }

        TR.position = Target_Point.position;
    }

    private void FixedUpdate()
    {
        Show();
    }
}
