/*
 * Options popup for sound volume, display flags and leaving the game; each setting is read from
 * and written straight to GC.option. Awake copies the stored volumes into the sliders, fills in
 * the localized labels and then calls the private refresh helpers, so every switch starts out
 * showing the stored state. Each public handler flips or sets one option, calls the matching
 * helper to redraw that switch and tells the defence page about the change when that page exists.
 * The title and retire buttons are shown only while a defence page exists. OnClose saves the
 * options before popping the page, and the Escape key goes through the same path.
 */
using UnityEngine;
using UnityEngine.UI;

public class pageOption : UIPage
{
    public Toggle   toggleDamage;
    public Toggle   toggleMusicSound;
    public Toggle   toggleEffectSound;
    public Toggle   toggleGentleman;
    public Toggle   toggleShowPowerDesc;
    public Toggle   toggleShowBuff;
    public Toggle   toggleShowEffect;

    public Slider   sliderMusic;
    public Slider   sliderEffect;

    public GameObject goTitle;
    public GameObject goRetire;
    public GameObject goQuit;

    public Text     textTitleMenu;
    public Text     textRetireMenu;
    public Text     textQuit;

    public Text     textPower;
    public Text     textDamage;
    public Text     textBGM;
    public Text     textFX;
    public Text     textGentleman;
    public Text     textBuff;
    public Text     textEffect;
    public Text     textTitle;
    public RectTransform  rtTitle;
    public RectTransform  rtRetire;

    public GameObject goTutorial;
    public Text textTutoTitle;
    public Text textTutoText;


    protected override void Awake()
    {
        base.Awake();

        // The sliders are set before the refresh calls below, and the music and effect helpers
        // derive their on/off state from these same volumes.
        sliderMusic.value = GC.option.fBgmVolume;
        sliderEffect.value = GC.option.fEffectVolume;
        // The return-to-title and retire entries only apply during a defence session, so they
        // follow whether pageDefence.obj exists.
        goTitle.SetActive(pageDefence.obj != null);
        goRetire.SetActive(pageDefence.obj != null);
        textTitleMenu.text = BData.GetStrings("UI0135");
        textRetireMenu.text = BData.GetStrings("UI0142");
        textQuit.text = BData.GetStrings("UI0120");
        textBGM.text = BData.GetStrings("UI0137");
        textFX.text = BData.GetStrings("UI0138");
        textGentleman.text = BData.GetStrings("UI0287");
        textDamage.text = BData.GetStrings("UI0295");
        textPower.text = BData.GetStrings("UI0302");
        textBuff.text = BData.GetStrings("UI0315");
        textEffect.text = BData.GetStrings("UI0339");

        textTitle.text = BData.GetStrings("UI0353");
        
        goQuit.SetActive(true);


        textTutoTitle.text = BData.GetStrings("UI0353");
        textTutoText.text = BData.GetStrings("UI0354");
        // The tutorial panel starts hidden and opens only through ShowTutorial.
        goTutorial.SetActive(false);

        toggleMusicStateChange();
        toggleEffectStateChange();
        toggleGentlemanChange();
        toggleShowDamageText();
        toggleShowPowerText();
        toggleShowBuffText();
        toggleShowEffectText();
    }

    protected override void Start()
    {
        base.Start();

        // Runs in Start, after Awake has set the text, so preferredWidth reflects the localized
        // string. The label is resized to fit its text, and the heading container is shifted left
        // by 40% of that width. For example, a 200-unit width gives x = -80.
        textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTitle.preferredWidth);
        rtTitle.anchoredPosition = new Vector2(textTitle.rectTransform.sizeDelta.x * 0.4f * -1f,
            rtTitle.anchoredPosition.y);

        // The retire label is laid out by the same rule as the title.
        textRetireMenu.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textRetireMenu.preferredWidth);
        rtRetire.anchoredPosition = new Vector2(textRetireMenu.rectTransform.sizeDelta.x * 0.4f * -1f,
            rtRetire.anchoredPosition.y);
    }

    public void CloseTutorial()
    {
        goTutorial.SetActive(false);
    }

    public void ShowTutorial()
    {
        goTutorial.SetActive(true);
    }

    /// <summary>
    /// Every switch redraw helper follows one pattern. When the option is off, the "On" child image
    /// turns black and the "pointer" child moves to x = -50. When it is on, the image gets the
    /// purple (98, 65, 186)/255 and the pointer returns to x = 0. Both child names must exist under
    /// the toggle, or Find returns null.
    /// </summary>
    void toggleShowBuffText()
    {
        if (!GC.option.bShowBuffText)
        {
            toggleShowBuff.transform.Find("On").GetComponent<Image>().color = new Color(0, 0, 0);
            toggleShowBuff.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0);
        }
        else
        {
            toggleShowBuff.transform.Find("On").GetComponent<Image>().color = new Color(98.0f / 255.0f, 65.0f / 255.0f, 186.0f / 255.0f);
            toggleShowBuff.transform.Find("pointer").transform.localPosition = new Vector3(0, 0);
        }
    }

    void toggleShowEffectText()
    {
        if (!GC.option.bShowEffect)
        {
            toggleShowEffect.transform.Find("On").GetComponent<Image>().color = new Color(0, 0, 0);
            toggleShowEffect.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0);
        }
        else
        {
            toggleShowEffect.transform.Find("On").GetComponent<Image>().color = new Color(98.0f / 255.0f, 65.0f / 255.0f, 186.0f / 255.0f);
            toggleShowEffect.transform.Find("pointer").transform.localPosition = new Vector3(0, 0);
        }
    }

    void toggleShowPowerText()
    {
        if (!GC.option.bShowPowerDesc)
        {
            toggleShowPowerDesc.transform.Find("On").GetComponent<Image>().color = new Color(0, 0, 0);
            toggleShowPowerDesc.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0);
        }
        else
        {
            toggleShowPowerDesc.transform.Find("On").GetComponent<Image>().color = new Color(98.0f / 255.0f, 65.0f / 255.0f, 186.0f / 255.0f);
            toggleShowPowerDesc.transform.Find("pointer").transform.localPosition = new Vector3(0, 0);
        }
    }

    void toggleShowDamageText()
    {
        if (!GC.option.bShowDmageText)
        {
            toggleDamage.transform.Find("On").GetComponent<Image>().color = new Color(0, 0, 0);
            toggleDamage.transform.Find("pointer").transform.localPosition = new Vector3(-50,0);
        }
        else
        {
            toggleDamage.transform.Find("On").GetComponent<Image>().color = new Color(98.0f / 255.0f, 65.0f / 255.0f, 186.0f / 255.0f);
            toggleDamage.transform.Find("pointer").transform.localPosition = new Vector3(0, 0);
        }
    }

    /// <summary>
    /// Unlike the flag helpers, this one treats a volume of exactly 0 as off. It also writes
    /// toggle.isOn, so the Toggle component matches the volume.
    /// </summary>
    void toggleMusicStateChange()
    {
        if (GC.option.fBgmVolume == 0)
        {
            toggleMusicSound.transform.Find("On").GetComponent<Image>().color = new Color(0, 0, 0);
            toggleMusicSound.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0);
            toggleMusicSound.isOn = false;
        }
        else
        {
            toggleMusicSound.transform.Find("On").GetComponent<Image>().color = new Color(98.0f / 255.0f, 65.0f / 255.0f, 186.0f / 255.0f);
            toggleMusicSound.transform.Find("pointer").transform.localPosition = new Vector3(0, 0);
            toggleMusicSound.isOn = true;
        }
    }

    /// <summary>
    /// Works like the music helper, using fEffectVolume.
    /// </summary>
    void toggleEffectStateChange()
    {
        if (GC.option.fEffectVolume == 0)
        {
            toggleEffectSound.transform.Find("On").GetComponent<Image>().color = new Color(0, 0, 0);
            toggleEffectSound.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0);
            toggleEffectSound.isOn = false;
        }
        else
        {
            toggleEffectSound.transform.Find("On").GetComponent<Image>().color = new Color(98.0f / 255.0f, 65.0f / 255.0f, 186.0f / 255.0f);
            toggleEffectSound.transform.Find("pointer").transform.localPosition = new Vector3(0, 0);
            toggleEffectSound.isOn = true;
        }
    }

    void toggleGentlemanChange()
    {
        if (!GC.option.bGentleman)
        {
            toggleGentleman.transform.Find("On").GetComponent<Image>().color = new Color(0, 0, 0);
            toggleGentleman.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0);
        }
        else
        {
            toggleGentleman.transform.Find("On").GetComponent<Image>().color = new Color(98.0f / 255.0f, 65.0f / 255.0f, 186.0f / 255.0f);
            toggleGentleman.transform.Find("pointer").transform.localPosition = new Vector3(0, 0);
        }
    }

    public void toggledShowEffectDesc()
    {
        GC.option.bShowEffect = !GC.option.bShowEffect;

        toggleShowEffectText();
    }

    /// <summary>
    /// This and the following three handlers invert their flag and redraw only their own switch;
    /// they read the stored option, not the Toggle's isOn.
    /// </summary>
    public void toggledShowBuffDesc()
    {
        if (GC.option.bShowBuffText)
            GC.option.bShowBuffText = false;
        else
            GC.option.bShowBuffText = true;

        toggleShowBuffText();
    }

    public void toggledShowPowerDesc()
    {
        if (GC.option.bShowPowerDesc)
            GC.option.bShowPowerDesc = false;
        else
            GC.option.bShowPowerDesc = true;

        toggleShowPowerText();
    }

    public void toggledShowDamageMode()
    {
        if(GC.option.bShowDmageText == true)
        {
            GC.option.bShowDmageText = false;
        }
        else
        {
            GC.option.bShowDmageText = true;
        }

        toggleShowDamageText();
    }

    /// <summary>
    /// The toggle's new isOn decides the volume. Turning it on while muted sets full volume 1.
    /// Turning it off sets 0. Turning it on while the volume is already above 0 keeps that volume.
    /// For example, 0.4 → off gives 0, and then on gives 1, not 0.4.
    /// </summary>
    public void toggledMusicSound()
    {
        if(toggleMusicSound.isOn == true && GC.option.fBgmVolume == 0)
        {
            GC.option.fBgmVolume = 1f;
        }
        else if(toggleMusicSound.isOn == false)
        {
            GC.option.fBgmVolume = 0;
        }

        // Writing the slider keeps it in step with the volume the toggle just chose.
        sliderMusic.value = GC.option.fBgmVolume;

        toggleMusicStateChange();
        // UIMgr.ChangeVolume is called after the option is written, so it sees the new value.
        UIMgr.ChangeVolume();
    }

    /// <summary>
    /// Same rules as toggledMusicSound, applied to the effect volume and its slider.
    /// </summary>
    public void toggledEffectSound()
    {
        if(toggleEffectSound.isOn == true && GC.option.fEffectVolume == 0)
        {
            GC.option.fEffectVolume = 1f;
        }
        else if(toggleEffectSound.isOn == false)
        {
            GC.option.fEffectVolume = 0;
        }

        sliderEffect.value = GC.option.fEffectVolume;

        toggleEffectStateChange();
    }

    public void toggledGentlemanMode()
    {
        if(GC.option.bGentleman == true)
        {
            GC.option.bGentleman = false;
        }
        else
        {
            GC.option.bGentleman = true;
        }

        toggleGentlemanChange();
    }

    /// <summary>
    /// The slider drives the volume here. Dragging it to 0 makes the music switch show off, and
    /// raising it above 0 shows on again. The defence page, when present, gets SetOptionValue after
    /// each change.
    /// </summary>
    public void ChangeBgmSoundVolume()
    {
        GC.option.fBgmVolume = sliderMusic.value;
        UIMgr.ChangeVolume();
        if (pageDefence.obj != null)
            pageDefence.obj.SetOptionValue();
        
        toggleMusicStateChange();
    }

    /// <summary>
    /// Same as ChangeBgmSoundVolume for effects, without the UIMgr.ChangeVolume call.
    /// </summary>
    public void ChangeEffectSoundVolume()
    {
        GC.option.fEffectVolume = sliderEffect.value;
        if (pageDefence.obj != null)
            pageDefence.obj.SetOptionValue();

        toggleEffectStateChange();
    }

    //Logic Part
    public void GotoMain()//타이틀로 가기
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        // Opens a yes/no box whose first argument, "GoToMain", is the command key for this choice;
        // GotoMain itself does not leave the page.
        UIMgr.GetMsg().SetYesNo("GoToMain", BData.GetStrings("UI0136"), false);
    }

    public void OnQuit()//나가기
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        // Same yes/no pattern, with the "Quit" command key.
        UIMgr.GetMsg().SetYesNo("Quit", BData.GetStrings("UI0131"), false);
    }

    public void OnRetire()//포기하기
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        // Same yes/no pattern, with the "Retire" command key.
        UIMgr.GetMsg().SetYesNo("Retire", BData.GetStrings("UI0143"), false);
    }

    protected override void Update()
    {
        base.Update();

        // Escape counts only while this popup is the focused page, so a popup stacked above it
        // keeps the key. OnClose is used so that the options are saved.
        if (Input.GetKeyDown(KeyCode.Escape) == true && UIMgr.focused == this)
        { 
            OnClose();
        }
    }

    public void OnClose()//닫기
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");

        // Options are saved before the page is removed, so every change made on this screen is
        // kept.
        SaveManager.OptionDataSave();

        if (pageDefence.obj != null)
            pageDefence.obj.bMWAutoAtk = GC.option.isAutoMWAtk;

        UIMgr.RemoveTop();
    }
}
