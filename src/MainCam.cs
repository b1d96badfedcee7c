/*
 * Holds a single static reference to the scene camera and offers a screen shake plus a jump
 * between two preset positions. Shakes run as MEC coroutines in the LateUpdate segment under the
 * "MainCamera" tag, so a new request can kill the running shake by that tag and restart it. The
 * isShaking and isCanNotKilled flags decide whether a request restarts the shake or is ignored.
 * Every shake ends by putting the camera back at originPos, which Start takes from Position[0].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainCam : MonoBehaviour
{
    static MainCam instance = null;
    public static MainCam Instance { get { return instance; } }

    private Vector3 originPos;
    public const float Amount = 0.5f;
    public const float Duration = 0.25f;

    private bool isShaking = false;
    private bool isCanNotKilled = false;

    private string MEC_Tag = "MainCamera";

    private Transform Tr;

    [Header("Position Transform - 0: InGame / 1: Lobby")]
    public Transform[] Position;

    private float timer;

    void Awake()
    {
        instance = this;
        this.Tr = this.transform;
    }

    void Start()
    {
        // Position[0] must be assigned before Start, or this throws; the shake always settles
        // here, not at the lobby position.
        originPos = Position[0].position;
    }
    
    public void Shake()
    {
        if (isShaking)
        {
            if (isCanNotKilled)
                return;

            MEC.Timing.Instance.KillCoroutinesOnInstance(MEC_Tag);
            MEC.Timing.Instance.RunCoroutineOnInstance(ShakeCamera(Amount, Duration), MEC.Segment.LateUpdate, MEC_Tag);
        }
        else
        {
            MEC.Timing.Instance.RunCoroutineOnInstance(ShakeCamera(Amount, Duration), MEC.Segment.LateUpdate, MEC_Tag);
        }
    }

    /// <summary>
    /// Marks this shake as uninterruptible, so any Shake call made before it finishes returns
    /// without effect.
    /// </summary>
    public void Shake(float _amount, float _duration)
    {
        if (isShaking)
        {
            if (isCanNotKilled)
                return;

            MEC.Timing.Instance.KillCoroutinesOnInstance(MEC_Tag);

            isCanNotKilled = true;
            MEC.Timing.Instance.RunCoroutineOnInstance(ShakeCamera(_amount, _duration), MEC.Segment.LateUpdate, MEC_Tag);
        }
        else
        {
            isCanNotKilled = true;
            MEC.Timing.Instance.RunCoroutineOnInstance(ShakeCamera(_amount, _duration), MEC.Segment.LateUpdate, MEC_Tag);
        }
    }

    private IEnumerator<float> ShakeCamera(float _amount, float _duration)
    {
        isShaking = true;

        timer = 0f;

        // The first offset is applied one frame after the shake starts.
        yield return MEC.Timing.WaitForOneFrame;

        while (timer <= _duration)
        {
            Tr.position = (Vector3)(UnityEngine.Random.insideUnitCircle * _amount) + originPos;

            // The timer advances by a fixed 0.015 per step, not by real time, so the default 0.25
            // duration runs about 17 offset steps.
            timer += 0.015f;
            yield return MEC.Timing.WaitForSeconds(0.015f);
        }

        Tr.position = originPos;
        isShaking = false;
        isCanNotKilled = false;
    }

    public void SetPosition(G_State _State)
    {
        if (_State == G_State.InGame)
        {
            Tr.position =  Position[0].position;
        }
        else if (_State == G_State.Lobby)
        {
            Tr.position =  Position[1].position;
        }
    }
}
