/*
 * Plays its particles when taken from the pool and returns itself to the in-game pool after the
 * main module's duration.
 */
using UnityEngine;

public class Effect_HitSkill : PoolObject
{
    public ParticleSystem PS;

    const string DISABLE = "DisableThisObject";

    public override void ObjectOnEnable()
    {
        PS.Play();
        Invoke(DISABLE, PS.main.duration);
    }

    private void DisableThisObject()
    {
        PoolManager.SavePoolingObject(RootType.ROOT_IN_GAME, this);
    }
}
