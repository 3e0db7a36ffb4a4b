/*
 * Holds one trail particle's start and end points, its object, lifetime and start time.
 */
using UnityEngine;

public class EffectTrailParticle
{
    public Vector3 pos_start;
    public Vector3 pos_end;
    public GameObject particle_obj;
    public float life = 1.0f;
    public float start_time;
}
