/*
 * Places an object that holds several particle systems, starts them all together, and tracks in
 * unscaled real time when the longest start lifetime will have run out. Each positioning overload
 * sets the transform and then calls the parameterless Play. That method works out the duration
 * only once but resets the end time on every call, and isPlaying compares against that end time.
 */
using UnityEngine;

public class ParticleElt : MonoBehaviour
{
    public ParticleSystem[] ps;
    float fPlaytime;
    float fEndTime;

    public void Play(Vector3 vPos)
    {
        transform.localPosition = vPos;
        transform.localRotation = Quaternion.identity;

        Play();
    }

    public void Play(Transform tr)
    {
        transform.localPosition = tr.localPosition;
        transform.localRotation = tr.localRotation;

        Play();
    }

    /// <summary>
    /// Unlike the other overloads, this one sets the world position rather than the local position.
    /// </summary>
    public void Play(Vector3 vPos, Vector3 vSca)
    {
        transform.position = vPos;
        transform.localRotation = Quaternion.identity;
        transform.localScale = vSca;

        Play();
    }

    public void Play(Vector3 vPos, Quaternion qRot, Vector3 vSca)
    {
        transform.localPosition = vPos;
        transform.localRotation = qRot;
        transform.localScale = vSca;

        Play();
    }

    public void Play()
    {
        // The duration is computed only while it is still zero, as the largest
        // startLifetime.constantMax across the systems; for example, lifetimes of 1.5 and 2.0 give
        // 2.0. If every system reports zero, it is recomputed on each call.
        if (fPlaytime == 0)
        {
            for (int i = 0; i < ps.Length; i++)
            {
                if (fPlaytime < ps[i].main.startLifetime.constantMax)
                {
                    fPlaytime = ps[i].main.startLifetime.constantMax;
                }
            }
        }
        fEndTime = Time.realtimeSinceStartup + fPlaytime;
        for (int i = 0; i < ps.Length; i++)
        {
            ps[i].Play();
        }
    }

    /// <summary>
    /// Stays true until fPlaytime seconds of realtimeSinceStartup have passed since the last Play,
    /// so it ignores Time.timeScale.
    /// </summary>
    public bool isPlaying
    {
        get
        {
            return Time.realtimeSinceStartup < fEndTime;
        }
    }
}
