/*
 * Downloads an install package described by a Redpack.VersionValue and hands it to PlatformBridge
 * for installation. OnOpen builds the target path under persistentDataPath and creates a fresh
 * DownloadManager. OnLoadData queues the single download and starts one worker. OnUpdateData then
 * polls progress on every update until completion triggers one install call. OnOpen must run
 * before OnLoadData, because the downloader is created there.
 */
using UnityEngine.UI;

public class DownloadPanel : PanelBase
{
    public Slider progressSlider;
    public Text versionText;

    private Redpack.DownloadManager downloader;
    private Redpack.VersionValue versionInfo;
    private string apkPath;
    /// <summary>
    /// Latches completion so StartInstall runs only once, even though OnUpdateData keeps being
    /// called afterwards.
    /// </summary>
    private bool isFinished = false;
    public override void OnOpen()
    {
        base.OnOpen();
        this.apkPath = UnityEngine.Application.persistentDataPath + StringDecoder.biuy("UnFtc2MuYXBr");
        this.downloader = new Redpack.DownloadManager();
        this.progressSlider.value = 0;
        this.isFinished = false;
    }
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        this.versionInfo = args[0] as Redpack.VersionValue;
        this.versionText.text = this.versionInfo.param1;
        UnityEngine.Debug.LogError(StringDecoder.biuz("dLiL6L295Zyw5Z2A77ya") + this.versionInfo.downinfo);
        var url = this.versionInfo.downinfo;
        this.downloader.AddTask(url, this.apkPath, "", 0);
        this.downloader.StartWorkers(1);
    }

    public override void OnUpdateData()
    {
        if (!this.isFinished)
        {
            this.progressSlider.value = this.downloader.GetProgress();
            if (this.downloader.IsCompleted)
            {
                this.isFinished = true;
                this.StartInstall();
            }
        }
    }
    public override void OnRelease()
    {
        base.OnRelease();

    }
    private void StartInstall()
    {
        UnityEngine.Debug.LogError(StringDecoder.biva("1i0tLS0tLS0tLS0tLS0="));
        PlatformBridge.GetInstance().InstallApk(this.apkPath);
    }
}
