/*
 * Presents an update prompt with release notes and, when the user accepts, downloads and installs
 * the package. For a forced update, OnLoadData hides the later button. For an optional one, it
 * checks a PlayerPrefs record so the prompt appears at most once per version per day; if it was
 * already shown, it closes the panel and calls Login instead. Accepting runs StartDownload, which
 * starts DownloadRoutine. OnUpdateData then polls the downloader, updates the slider and
 * percentage text, and starts installation once on completion.
 */
using Redpack;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdatePanel : PanelBase
{
    public GameObject tipPanel, progressPanel;
    public Button laterButton;
    public Transform itemContainer;
    public Button confirmButton, updateButton;
    public Text versionLabel, progressText;
    private Redpack.VersionValue versionInfo;

    private GameObject itemPrefab;
    public GameObject progressRoot;
    private List<GameObject> items = new List<GameObject>();
    public Slider progressSlider;
    /// <summary>
    /// Stays null until DownloadRoutine runs, which is why OnUpdateData checks it before polling.
    /// </summary>
    private Redpack.DownloadManager downloader;

    private string apkPath;
    private bool isFinished = false;
    public override void OnOpen()
    {
        base.OnOpen();
        itemPrefab = Resources.Load<GameObject>(StringDecoder.bivc("n2lkZ2V0UHJlZmFiL1dpZGdldF9WZXJzaW9uVXBUZXh0"));
    }
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        versionInfo = args[0] as Redpack.VersionValue;
        if (versionInfo.param3 == 1)//强制
        {
            this.laterButton.gameObject.SetActive(false);
        }else
        {
            this.laterButton.gameObject.SetActive(true);
            // The stored record is the version string and a day number joined by one separator; it
            // is written below and split apart again here.
            string lastShown = UnityEngine.PlayerPrefs.GetString(StringDecoder.bivd("YmFzdFNob3dWZXJVcFRpbWU="), "");
            var parts = lastShown.Split(StringDecoder.bivd("UQ=="));
            bool shownToday = false;
            if (parts!=null && parts.Length==2 && versionInfo.param1== parts[0])
            {
                // Dividing the timestamp by 60, 60 and 24 gives a whole day count; for example,
                // 172800 yields 2. A match means this version was already offered today.
                if (Redpack.GameConfig.GetUnixTimestamp()/60/60/24 == int.Parse(parts[1]))
                {
                    shownToday = true;
                }
            }
            if (shownToday)
            {
                // Returning here skips binding the buttons and building the note rows, because the
                // panel is being closed.
                CloseAndLogin();
                return;
            }
            else
            {
                // The record is written before the panel is shown, so the next load on the same
                // day closes it immediately, whether or not the user acted.
                lastShown = versionInfo.param1 +StringDecoder.bivd( "UQ==") + (Redpack.GameConfig.GetUnixTimestamp()/60/60/24).ToString();
                UnityEngine.PlayerPrefs.SetString(StringDecoder.bivd("YmFzdFNob3dWZXJVcFRpbWU="), lastShown);
            }
        }
        Redpack.ModuleBootstrap.BindClickAction(laterButton, CloseAndLogin, Redpack.ButtonSound.off);

        versionLabel.text = versionInfo.param1;



        // One row is instantiated per release note under itemContainer and tracked in items, so
        // OnRelease can destroy them.
        for (int i = 0; i < versionInfo.param6.Count; i++)
        {
            GameObject go = GameObject.Instantiate(itemPrefab, itemContainer);
            go.GetComponentInChildren<Text>().text = versionInfo.param6[i];
            items.Add(go);
        }
        Redpack.ModuleBootstrap.BindClickAction(confirmButton, OnUpdateClicked, Redpack.ButtonSound.click);
        Redpack.ModuleBootstrap.BindClickAction(updateButton, OnUpdateClicked, Redpack.ButtonSound.click);
    }

    public override void OnRelease()
    {
        base.OnRelease();
        confirmButton.onClick.RemoveAllListeners();
        this.updateButton.onClick.RemoveAllListeners();

        this.laterButton.onClick.RemoveAllListeners();
        // The note rows are rebuilt on the next load.
        for (int i = 0; i < items.Count; i++) { GameObject.Destroy(items[i]); }
        items.Clear();
    }
    private void CloseAndLogin()
    {
        Redpack.RedPackUiManager.GetInstance().ClosePanel(this);
        MainManager.Instance.Login();
    }
    public override void OnUpdateData()
    {
        // isFinished stops further polling once StartInstall has been called.
        if (!this.isFinished&& this.downloader!=null)
        {
            this.progressSlider.value = this.downloader.GetProgress();
            this.progressText.text = string.Format(StringDecoder.bive("8DA6UDF9"),this.downloader.GetProgress());
            if (this.downloader.IsCompleted)
            {
                this.isFinished = true;
                this.StartInstall();
            }
        }
    }

    private void StartDownload()
    {
        try
        {
            this.updateButton.gameObject.SetActive(false);
            this.laterButton.gameObject.SetActive(false);
            this.confirmButton.gameObject.SetActive(false);
            this.progressRoot.SetActive(true);
            this.apkPath = UnityEngine.Application.persistentDataPath + StringDecoder.bivf("DHFtc2MuYXBr");
            StartCoroutine(this.DownloadRoutine());
        }
        catch (Exception)
        {

            throw;
        }

    }
    private IEnumerator DownloadRoutine()
    {
        // The downloader is created on the frame after StartDownload, so OnUpdateData skips
        // polling until then.
        yield return null;
        this.downloader = new Redpack.DownloadManager();
        this.progressSlider.value = 0;
        this.isFinished = false;
        UnityEngine.Debug.LogError(StringDecoder.bivb("e7iL6L295Zyw5Z2A77ya") + this.versionInfo.downinfo);
        var url = this.versionInfo.downinfo;
        this.downloader.AddTask(url, this.apkPath,"",0);
        this.downloader.StartWorkers(1);
    }
    private void StartInstall()
    {
        UnityEngine.Debug.LogError(StringDecoder.bivg("K7yA5aeL5a6J6KOF"));
        PlatformBridge.GetInstance().InstallApk(this.apkPath);
    }
    private void OnUpdateClicked()
    {
        this.StartDownload();
    }
}
