/*
 * One book slot on the shelf: it shows the book's cover, name, download and lock marks, and turns
 * a tap into the next step. A tap on a book whose package is not downloaded asks for confirmation
 * and then downloads it. A downloaded, locked book goes through a QR scan and a remote check
 * before it is unlocked. An unlocked one becomes the current book and, for AR card and graffiti
 * books, opens the matching menu in Main.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIBookWidget : UIBhvr
{
    public Image ui_Image;
    public Text ui_TextName;
    public Image ui_Frame;

    public Transform ui_Download;
    public Transform ui_IsLock;

    private MBook mData;
    private bool isStarted = false;

    /// <summary>
    /// Setting a book redraws the slot at once, which is how the shelf reuses slots across pages.
    /// </summary>
    public MBook mBookData
    {
        get { return mData; }
        set {
            mData = value;
            Refresh();
        }
    }

    protected override void Start()
    {
        // Set before Refresh, so a book the shelf assigned before this Start is drawn now.
        isStarted = true;

        AutoSetGoProperty(this);

        UIEventTriggerListener.Get(gameObject).onClick += OnClick;
        Refresh();
    }

    private void Refresh()
    {
        if (mBookData == null || !isStarted)
        {
            return;
        }

        ResPool.Instance.Load<Texture2D>(
            mData.image,
            ResType.Image,
            (t2d) =>{
            // The cover becomes a sprite over the whole texture with a centered pivot.
            Sprite sp = Sprite.Create(t2d,
                new Rect(0, 0, t2d.width, t2d.height),
                Vector2.one * 0.5f);
            ui_Image.sprite = sp;
        });

        ui_TextName.text = mData.name;

        // The lock mark shows only on downloaded books; a reused slot drops the last book's mark.
        ui_Download.gameObject.SetActive(!isAlreadyUp);

        ui_IsLock.gameObject.SetActive(isAlreadyUp && isLock);
    }

    public void OnClick(GameObject go)
    {
        if (!isAlreadyUp)
        {
            // The confirmation box opens on top of the shelf instead of closing it; only a yes
            // starts the download.
            UIManager.Instance.OpenPanel<UICheckBox>((panel)=> {

                panel.onClick +=
                        (isTrue) => {
                            if (isTrue)
                            {
                                StartCoroutine(DownloadRemoteRes());
                            }
                        };
               
            },true);
        }
        else
        {
            EnterBook();
        }
    }

    public void EnterBook()
    {
        if (isLock)
        {
            // 扫描二维码
            SceneManager.LoadScene("QRScanner");
            // The handler is set after the scene load is queued; LoadScene finishes on a later
            // frame.
            QRScannerBhvr.OnFinished = QRScannerFinish;
            UIManager.Instance.OpenPanel("UIActivationHelper");
        }
        else
        {
            JumpTo();
        }
    }

    private IEnumerator DownloadRemoteRes()
    {
        // Waits one frame, then checks again in case the package arrived in the meantime.
        yield return 0;

        if (!isAlreadyUp)
        {
            MResVersion rItem = MResVersionProxy.GetRemote(ResPool.ABName(mBookData.res_id, ResType.Package));

            // 打开进度条
            UIManager.Instance.OpenPanel<UIDownload>(null, true);

            yield return StartCoroutine(ResPool.Instance.DownloadRemoteRes(rItem));

            // 关闭进度条
            UIManager.Instance.Close<UIDownload>();

            // Enters the book only if the package now counts as downloaded.
            if (isAlreadyUp)
                EnterBook();
        }
    }

    #region Scan Code

    private void QRScannerFinish()
    {
        // Sends the scanned text with the book id; on failure Main is reloaded and Backward brings
        // back the UI group that was open before the activation helper.
        DataPool.Instance.RemoteAuthentication(
            QRScannerBhvr.LastResult.Text,
            mBookData.id.ToString(),
            (bl) =>
            {
                if (bl)
                {
                    // succeed
                    MBookProxy.SetLock(mBookData.id, false);
                    JumpTo();
                }
                else
                {
                    SceneManager.LoadScene("Main");
                    UIManager.Instance.Backward();
                }
            });
    }

    #endregion

    #region Manager

    private void JumpTo()
    {
        // Only ARCard and ARGraffiti books open a menu here; other types just become the current
        // book.
        DataPool.Instance.CurrentBook = mBookData;

        switch (mBookData.mType)
        {
            case MBook.Type.ARCard:
                SceneManager.LoadScene("Main");
                UIManager.Instance.OpenPanel("UIARCardMenu");
                break;
            case MBook.Type.ARGraffiti:
                SceneManager.LoadScene("Main");
                UIManager.Instance.OpenPanel<UIARGraffitiMenu>();
                break;
            default:
                break;
        }
    }

    #endregion

    /// <summary>
    /// A book counts as downloaded when MResVersionProxy reports its package bundle, named from
    /// res_id, as AlreadyUp.
    /// </summary>
    private bool isAlreadyUp { get { return MResVersionProxy.AlreadyUp(ResPool.ABName(mBookData.res_id, ResType.Package)); } }

    private bool isLock { get { return MBookProxy.GetLock(mData.id); } }
}
