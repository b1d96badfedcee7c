/*
 * Plays its particle system when taken from the pool and returns itself to the in-game pool once
 * the particles are no longer alive.
 */
using UnityEngine;

public class BossSkillEffect : PoolObject
{
    bool isActive;

    public ParticleSystem PS;
    
    public override void ObjectOnEnable()
    {
        PS.Play();
        isActive = true;
    }

    void FixedUpdate()
    {
        if (isActive)
        {
            if (!PS.IsAlive())
            {
                isActive = false;
                PoolManager.SavePoolingObject(RootType.ROOT_IN_GAME, this);
            }
        }
    }
}
