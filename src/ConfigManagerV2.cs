/*
 * Runs a settings dialog. Enabling it reloads SystemConfig and copies the stored values into the
 * name field, the volume and sensitivity sliders and the language dropdown. Slider and dropdown
 * handlers write changes into SystemConfig straight away. OK or Escape saves them, while Cancel
 * reloads SystemConfig to discard unsaved edits. Reset and full reset handlers clear config, and
 * for a full reset also the save data. A static flag records an SE volume change so that a sample
 * sound plays once when OnChangedSEVolume runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class ConfigManagerV2 : MonoBehaviour
{
    [SerializeField] bool V = false;
    [SerializeField] private bool D = true;

	[SerializeField]
	private InputField nameInputField;

	[SerializeField]
	private Slider bgmSlider;
	[SerializeField]
	private Slider seSlider;
	[SerializeField]
	private Slider senseSlider;
    [SerializeField]
    private Dropdown langDropdown;

    [SerializeField]
    private GameObject errorDialogPrefab;
    private GameObject errorDialogObject;
	[SerializeField]
	private Button resetButton;
	[SerializeField]
	private Button fullResetButton;

	/// <summary>
	/// Static, so it is shared by every instance and kept across scene loads. OnSliderSE sets it
	/// and OnChangedSEVolume clears it.
	/// </summary>
	private static bool isBoolChangeSEVol = false;
    EventSystem eventSystem;

    private void Awake()
	{	//エラーダイアログオブジェクト作成
		if(errorDialogPrefab != null)
		{
			// The error dialog is created as a child of this object, and only when a prefab is
			// assigned.
			errorDialogObject = Instantiate(errorDialogPrefab, transform);
		}
        if(errorDialogObject != null)
        {
			errorDialogObject.GetComponent<DialogManager>().RegisterDialogCallback(OnErrorDialogButton);
		}
		//DialogManagerコールバック登録
		GetComponent<DialogManager>().RegisterDialogCallback(OnDialogButton);
        eventSystem = FindObjectOfType<EventSystem>();
    }

	private void OnEnable()
	{
		OnShowConfig();
	}
	private void OnDisable()
	{
		// Removes a child named "Dropdown List", if there is one, so an expanded list does not
		// remain after the dialog is hidden.
		Transform trans = langDropdown.transform.Find("Dropdown List");
		if(trans != null)
		{
			Destroy(trans.gameObject);
		}
	}

	private void Update()
	{
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape acts only while the EventSystem is on and Hp1HeroDialogManager reports an
            // active dialog. Unlike OK, a failed save here shows no error dialog.
            if(!eventSystem.enabled) return;
            if(!GetComponent<Hp1HeroDialogManager>().IsActiveDialog())
            {
                return;
            }
            AudioManager.Instance.OnPlaySE("OK_Button");
            bool isSaved = OnSaveConfig();
			if(isSaved)
			{
				DialogManager dialog = GetComponent<DialogManager>();
				StartCoroutine(OnSave(dialog));
			}
		}
	}

	public void OnButtonReset()
	{
		//リセット処理
		AudioManager.Instance.OnPlaySE("OK_Button");
		// Reload follows reset so that in-memory values match the reset config before the dialog
		// closes.
		SystemConfig.ResetConfig();
		SystemConfig.ReloadConfig();
		GetComponent<DialogManager>().OnDialogClose();
	}

	public void OnButtonFullReset()
	{
		//フルリセット処理
		SaveData.Instance.Delete();
		SaveData.Instance.Save();
        SaveData.Instance.main.StartCountPlayTime();
		OnButtonReset();
		AudioManager.Instance.OnStopBGM();
		SceneManager.LoadScene("Logo");
	}

	/// <summary>
	/// Dialogのボタンがクリックされたときにコールバックされる.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="type">ポップアップを閉じる方法.</param>
	private void OnDialogButton(object sender, DialogManagerCallbackType type)
	{
        switch (type)
		{
			case DialogManagerCallbackType.OK:
				bool isSaved = OnSaveConfig();
				if(isSaved)
				{
					StartCoroutine(OnSave((DialogManager)sender));
				}
				else
				{
					errorDialogObject.SetActive(true);
				}
				break;
			case DialogManagerCallbackType.CANCEL:
				//キャンセル処理
				SystemConfig.ReloadConfig();
				((DialogManager)sender).OnDialogClose();
				break;
		}
	}

	private IEnumerator OnSave(DialogManager sender)
	{
		// The save and a one-frame wait are bracketed by EventSystemManager.Add and Remove with
		// this object, and the dialog closes only after Remove.
		EventSystemManager.Add(this);
        SaveData.Instance.Save();
		yield return null;
		EventSystemManager.Remove(this);
		sender.OnDialogClose();
	}

	/// <summary>
	/// Error Dialogのボタンがクリックされたときにコールバックされる.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="type">ポップアップを閉じる方法.</param>
	private void OnErrorDialogButton(object sender, DialogManagerCallbackType type)
	{
        switch (type)
		{
			case DialogManagerCallbackType.OK:
				((DialogManager)sender).OnDialogClose();
				break;
		}
	}

	private bool OnSaveConfig()
	{
		bool isSaved = SystemConfig.SaveConfig();
		if(!isSaved)
		{
			//何かあったらエラーダイアログを表示する必要がある
			return isSaved;
		}
        return isSaved;
	}

	public void OnSliderBGM()
	{
		// The value is normalised by maxValue: 5 on a 0..10 slider stores 0.5. OnShowConfig
		// multiplies back.
		float value = bgmSlider.value / bgmSlider.maxValue;
		SystemConfig.SetVolumeBGM(value);
		AudioManager.Instance.SetVolumeBGM(value);
	}
	public void OnSliderSE()
	{
		float value = seSlider.value / seSlider.maxValue;
		// Only the stored SE volume changes here; the flag defers the audible check to
		// OnChangedSEVolume.
		SystemConfig.SetVolumeSE(value);
		SetChangeSEVol(true);
	}

    public void OnSliderSense()
    {
        // Each slider step adds 0.075 to a base of 0.5: step 10 stores 1.25. OnShowConfig inverts
        // this, (1.25 - 0.5) / 0.075 = 10, rounding to absorb float error.
        float value = 0.5f + senseSlider.value * 0.075f;
        SystemConfig.SetMoveSense(value);
    }

    private void OnShowConfig()
	{
		SystemConfig.ReloadConfig();
		nameInputField.text = SaveData.Instance.main.GetPlayerName ();
		if(bgmSlider != null)
		{
			bgmSlider.value = SystemConfig.GetVolumeBGM() * bgmSlider.maxValue;
		}
		if(seSlider != null)
		{
			seSlider.value = SystemConfig.GetVolumeSE() * seSlider.maxValue;
		}
        if(senseSlider != null)
        {
            int v = Mathf.RoundToInt((SystemConfig.GetMoveSense() - 0.5f) * (1f / 0.075f));
            senseSlider.value = v;
        }
        if (langDropdown != null)
        {
            UpdateLangDropdown();
            // The dropdown index is the language enum value cast to int, matching the order in
            // which UpdateLangDropdown adds one option per enum name.
            langDropdown.value = (int)SystemConfig.GetLanguage();
        }
    }
    
    public void OnChangeLanguage()
    {
        AudioManager.Instance.OnPlaySE("OK_Button");
        SystemConfig.SetLanguage((MyTextLanguage)langDropdown.value);
        // The option labels are rebuilt so they are re-read after the language change.
        UpdateLangDropdown();
    }
    
    private void UpdateLangDropdown()
    {
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        Dropdown.OptionData item;
        int languageCount = Enum.GetNames(typeof(MyTextLanguage)).Length;
        for (int i = 0; i < languageCount; ++i)
        {
            item = new Dropdown.OptionData();
            // Labels come from BaseText entries starting at 11000, one per language in enum order.
            item.text = BaseText.data[11000 + i].text.GetText();
            options.Add(item);
        }
        langDropdown.options = options;
    }

	public static bool IsChangeSEVol()
	{
		return isBoolChangeSEVol;
	}

	public static void SetChangeSEVol(bool f)
	{
		isBoolChangeSEVol = f;
	}

	public static void OnChangedSEVolume()
	{
		if (IsChangeSEVol())
		{
			AudioManager.Instance.OnPlaySE("level_up");
			SetChangeSEVol(false);
		}
	}
}
