/*
 * Maps a distance fraction to a speed percentage by evaluating speedCurve at that fraction; when
 * the Debug flag is set the speed is always 1.
 */
using DG.Tweening;
using UnityEngine;

public class SlowdownController : MonoBehaviour
{
	public AnimationCurve speedCurve;

    public bool Debug;

    void Start()
    {

    }

    void Update()
    {

    }

    public float GetSpeedPctFromFraction(float distanceFraction)
    {
        float speedPct;
        if (Debug)
        {
            speedPct = 1;
        }
        else
        {
            speedPct = this.speedCurve.Evaluate(distanceFraction);
        }

        return speedPct;
    }
}
