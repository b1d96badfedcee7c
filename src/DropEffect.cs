/*
 * Animates a dropped pooled object: physics tosses it upward, it is frozen after one second,
 * slides toward the start zone and returns to the in-game pool.
 */
using UnityEngine;

public class DropEffect : PoolObject
{
    public Rigidbody2D m_RigidBody;
    Vector3 _StartPoint;

    bool dropEnd = false;
    bool isGet = false;
    float elapcedTime;

    void OnEnable()
    {
        // Runs on each enable, so objects reused from the pool replay the whole sequence.
        Invoke("Step_0", 0.1f);
    }

    const string STEP_0 = "Step_0";
    void Step_0()
    {
        m_RigidBody.simulated = true;
        m_RigidBody.AddForce(new Vector2(Random.Range(-400f, 400f), Random.Range(800f, 1000f)));
        dropEnd = false;
        isGet = false;
        Invoke("Step_1", 1f);
    }

    const string STEP_1 = "Step_1";
    void Step_1()
    {        
        m_RigidBody.velocity = Vector2.zero;
        m_RigidBody.simulated = false;
        // Physics is off from here on, so FixedUpdate moves the transform directly from this
        // recorded point.
        _StartPoint = m_Transform.position;
        elapcedTime = 0;
        dropEnd = true;        
    }

    void FixedUpdate()
    {
        if (dropEnd)
        {
            // elapcedTime grows by 0.02 per physics step. From 2 to 3 the lerp factor goes from 0
            // to 1 toward the start zone; past 4 isGet is set, and on the next step the object is
            // pooled.
            if (elapcedTime < 3f && elapcedTime >= 2f && !isGet)
            {
                m_Transform.position = Vector3.Lerp(_StartPoint, ObjTr.Instance.tr_StartZone.position, elapcedTime -2f);
            } else if (elapcedTime > 4f && !isGet)
            {
                isGet = true;
            }
            else if (isGet && elapcedTime > 4f)
            {
                isGet = false;
                dropEnd = false;
                PoolManager.SavePoolingObject(RootType.ROOT_IN_GAME, this);
            }
            elapcedTime += 0.02f;
        }
    }
}
