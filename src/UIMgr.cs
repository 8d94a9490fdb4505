/*
 * Runs the root UI page: a stack of pages in listPage above the single UIMgr instance, plus shared
 * music and effect audio. Register and RemoveTop leave only the focused page able to take raycast
 * input and give each new page a higher canvas sort order. AddPage instantiates a named prefab and
 * registers it, and the popup helpers build on AddPage. PlaySoundOneShot throttles quick repeats
 * of the same clip.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(AudioSource))]
public class UIMgr : UIPage
{
    /// <summary>
    /// single is the root page, which Register and RemoveTop treat as index -1 below the stack.
    /// focused is the page that currently takes input.
    /// </summary>
    public static UIMgr single = null;
    public static List<UIPage> listPage = new List<UIPage>();
    public Camera _uiCamera;
    public static Camera uiCamera;
    public static UIPage focused;

    private static bool loadPackage = false;

    public static AudioSource musicAudioSource;
    public static AudioSource fxAudioSource;

    public static Dictionary<string, float> dictPlayEffectList = new Dictionary<string, float>();

    public UIMgr() { }

    /// <summary>
    /// Adds two AudioSources, one for music and one for effects. It then resets the static stack so
    /// a newly loaded root starts with no pages.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        musicAudioSource = gameObject.AddComponent<AudioSource>();
        fxAudioSource = gameObject.AddComponent<AudioSource>();

        single = this;

        focused = this;
        registered = true;
        listPage.Clear();
        if (!loadPackage)
        {
            loadPackage = true;
        }
    }

    public virtual void Resume() { }

    public static void Register(UIPage page)
    {
        page.registered = true;
        // Walks from the top page down to index -1, which stands for single, turning off
        // raycasters until it meets a disabled page. Stack pages are also disabled, but single
        // only loses its raycaster.
        for (int i = listPage.Count - 1; i > -2; i--)
        {
            UIPage p = (i < 0) ? single : listPage[i];

            if (!p.enabled)
            {
                break;
            }

            GraphicRaycaster raycaster = p.GetComponent<GraphicRaycaster>();
            raycaster.enabled = false;

            if (i > -1)
            {
                p.enabled = false;
            }
        }
        focused = page;
        focused.GetComponent<Canvas>().sortingLayerID = single.GetComponent<Canvas>().sortingLayerID;
        // Each stack level steps the sort order by 10: the first page over the root sorts at 10,
        // the next at 20. Every page needs a Canvas and a GraphicRaycaster, because both are
        // dereferenced without a check.
        focused.GetComponent<Canvas>().sortingOrder = listPage.Count * 10 + 10;

        listPage.Add(page);
    }

    public static void RemoveTop()
    {
        UIPage p = null;
        p = focused;

        if (p == null)
        {
            return;
        }
        listPage.Remove(p);

        // Unity destroys the object at the end of the frame, but the page is already off the stack
        // by then.
        Destroy(p.gameObject);

        int c = listPage.Count;

        if (c > 0)
        {
            focused = listPage[c - 1];
        }
        else
        {
            focused = single;
        }

        // Going down from the new top, only focused keeps its raycaster on. Each disabled page is
        // re-enabled until an enabled page stops the walk, which at the latest is single.
        for (int j = listPage.Count - 1; j > -2; j--)
        {
            UIPage p2 = (j < 0) ? single : listPage[j];

            GraphicRaycaster raycaster = p2.GetComponent<GraphicRaycaster>();
            raycaster.enabled = (p2 == focused);

            if (p2.enabled)
            {
                break;
            }

            if (j > -1)
            {
                p2.enabled = true;
            }
        }

        focused.Focused();
    }

    public static UIPage AddPage(string strName)
    {
        GameObject itemObject = Instantiate(ResourceMgr.GetEtcPrefab(strName));
        UIPage page = itemObject.GetComponent<UIPage>();

        // A prefab without a UIPage component gives null and is not registered.
        if (page == null)
        {
            return null;
        }

        Register(page);
        return page;
    }

    public static void PlaySoundOneShot(string strName)
    {
        // When no effect is playing, the throttle table is cleared.
        if (!fxAudioSource.isPlaying)
        {
            dictPlayEffectList.Clear();
        }

        AudioClip clip = ResourceMgr.GetAudio(strName);
        if (clip == null)
        {
            return;
        }

        if (!dictPlayEffectList.ContainsKey(strName))
        {
            dictPlayEffectList.Add(strName, 0f);
        }
        else
        {
            // A clip name is dropped if it last started within 0.1 seconds. If it played at 5.00,
            // a request at 5.05 is skipped and one at 5.12 plays.
            if (dictPlayEffectList[strName] + 0.1f > Time.timeSinceLevelLoad)
            {
                return;
            }
        }
        dictPlayEffectList[strName] = Time.timeSinceLevelLoad;
        fxAudioSource.PlayOneShot(clip, GC.option.fEffectVolume);
    }

    public static void PlayMusic(string strName)
    {
        // Looping is set even when the clip is missing. A found clip replaces the current one and
        // starts from the beginning at the option's music volume.
        musicAudioSource.loop = true;

        AudioClip clip = ResourceMgr.GetAudio(strName);
        if (clip == null)
        {
            return;
        }

        musicAudioSource.clip = clip;
        ChangeVolume();
        musicAudioSource.Play();
    }

    public static void ChangeVolume()
    {
        // Reads the music volume from GC.option, so call this again after that option changes.
        musicAudioSource.volume = GC.option.fBgmVolume;
    }

    public static void StopMusic()
    {
        musicAudioSource.Stop();
    }

    public static void SetMsg(string strMsg, bool bConfirm = true, bool bClose = false, string strCmd = "")
    {
        PopupMsg p = AddPage("PopupMsg") as PopupMsg;
        p.SetMsg(strMsg, bConfirm, bClose, strCmd);
    }

    public static void SetYesOrNo(string cmd, string strMsg, bool canClose = false)
    {
        PopupMsg p = AddPage("PopupMsg") as PopupMsg;
        p.SetYesNo(cmd, strMsg, canClose);
    }

    public static PopupMsg GetMsg()
    {
        return AddPage("PopupMsg") as PopupMsg;
    }

    public static void ChangeScene(string strScene, float fFadeOut, float fFadeIn, Color colorFade)
    {
        Debug.Log("Change Scene...... " + strScene);
        PopupSceneChanger p = AddPage("PopupSceneChanger") as PopupSceneChanger;
        p.SetScreenChange(strScene, fFadeOut, fFadeIn, colorFade);
    }

    /// <summary>
    /// These coroutines only wait when they are run through StartCoroutine.
    /// </summary>
    public static IEnumerator WaitAndChangeScene(float fWait, string strScene, float fFadeOut, float fFadeIn, Color colorFade)
    {
        yield return new WaitForSeconds(fWait);

        UIMgr.ChangeScene(strScene, fFadeOut, fFadeIn, colorFade);
    }

    public static IEnumerator WaitAndPlayMusic(float fWait, string strName)
    {
        yield return new WaitForSeconds(fWait);

        UIMgr.PlayMusic(strName);
    }
}
