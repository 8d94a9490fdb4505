/*
 * Plays effects by name. The effect prefabs (ParticleElt) are assigned in the Inspector; Awake keys
 * them by lower-cased name, as ResourceMgr does for its lists. Play reuses an instance of that
 * effect that has finished playing, or makes a new one under this object. An empty name (the
 * tables' "None") or a name with no prefab plays nothing, and so does Play before any ParticleMgr
 * has run Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleMgr : MonoBehaviour
{
    public static ParticleMgr single = null;

    public List<ParticleElt> listParticle = new List<ParticleElt>();

    protected static Dictionary<string, ParticleElt> dicParticle = new Dictionary<string, ParticleElt>();
    private Dictionary<string, List<ParticleElt>> dictPool = new Dictionary<string, List<ParticleElt>>();

    void Awake()
    {
        single = this;

        foreach (ParticleElt elt in listParticle)
        {
            if (elt == null) continue;
            if (!dicParticle.ContainsKey(elt.name.ToLower()))
            {
                dicParticle.Add(elt.name.ToLower(), elt);
            }
        }
    }

    public static void Play(string strName, Vector3 vPos)
    {
        ParticleElt elt = GetParticle(strName);
        if (elt != null)
            elt.Play(vPos);
    }

    public static void Play(string strName, Vector3 vPos, Vector3 vSca)
    {
        ParticleElt elt = GetParticle(strName);
        if (elt != null)
            elt.Play(vPos, vSca);
    }

    static ParticleElt GetParticle(string strName)
    {
        if (single == null || string.IsNullOrEmpty(strName) || !dicParticle.ContainsKey(strName.ToLower()))
            return null;

        string strKey = strName.ToLower();
        List<ParticleElt> list;
        if (!single.dictPool.TryGetValue(strKey, out list))
        {
            list = new List<ParticleElt>();
            single.dictPool.Add(strKey, list);
        }

        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].isPlaying)
                return list[i];
        }

        GameObject go = Instantiate(dicParticle[strKey].gameObject);
        go.transform.SetParent(single.transform, false);
        ParticleElt elt = go.GetComponent<ParticleElt>();
        list.Add(elt);
        return elt;
    }
}
