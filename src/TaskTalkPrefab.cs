/*
 * Plays a dialogue line as a typewriter effect. initWidget resets the state and stores the text,
 * speaker name and callback. play then reveals visible characters at wordsSpeed per second. Once
 * all are shown, the line waits waitMaxTime seconds and then calls the callback. setAllShowWords
 * lets input speed up the reveal or, during the wait, end it at once.
 */
using UnityEngine;

public class TaskTalkPrefab : MonoBehaviour
{
    public GameObject heroNode;
    public UILabel nameLabel;
    public UILabel detailsLabel;

    public UISprite talkBg;
    private UISprite SkipSprite;

    private int descLen;

    private string m_talkName;
    private string m_talkStr;

    private float rateSpeed = 1;//倍速
    private float wordsSpeed = 40;//40字每秒

    private bool isBeginUpdate;
    private bool isBeginWait;
    private float talkTime;
    private int talkWords;

    private float waitTime;
    private float waitMaxTime = 2.5f;

    private Callback call;

    private bool isRead;

    /// <summary>
    /// talkTime accumulates until at least one whole character is due, then resets, dropping the
    /// remainder. At 40 characters per second and 60 fps, the second frame gives 1.33, so one
    /// character is added.
    /// </summary>
    void Update()
    {
        if (isBeginUpdate)
        {
            talkTime += Time.deltaTime;
            int words = (int)(talkTime * wordsSpeed* rateSpeed);
            if (words > 0)
            {
                talkTime = 0;
                words += talkWords;
                setShowWords(words);
            }
        }
        else if (isBeginWait)
        {
            waitTime += Time.deltaTime;
            if (waitTime >= waitMaxTime)
            {
                isBeginWait = false;
                callBack();
            }
        }
    }
    private void initUI()
    {
        if (isRead)
        {
            return;
        }
        isRead = true;
    }

    /// <summary>
    /// Fades SkipSprite's alpha from 1 to 0.2 over one second. endAnim fades it back, and each
    /// hands over to the other, so the blink loops until it is cancelled.
    /// </summary>
    private void beginAnim()
    {
        LeanTween.cancel(SkipSprite.gameObject);
        SkipSprite.color = new Color(1, 1, 1, 1);

        LeanTween.value(SkipSprite.gameObject, Anim1, 1f, 0.2f, 1f).setOnComplete(endAnim);
    }

    private void endAnim()
    {
        LeanTween.cancel(SkipSprite.gameObject);
        SkipSprite.color = new Color(1, 1, 1, 0.2f);
        LeanTween.value(SkipSprite.gameObject, Anim1, 0.2f, 1f, 1f).setOnComplete(beginAnim);
    }

    private void Anim1(float a)
    {
        SkipSprite.color = new Color(1, 1, 1, a);
    }

    public void initWidget(string talk, string name, Callback c)
    {
        initUI();
        detailsLabel.text = string.Empty;

        talkTime = 0;
        talkWords = 0;

        waitTime = 0;

        isBeginUpdate = false;
        isBeginWait = false;

        // A null callback hides the dialogue and leaves it stopped, after the state reset above.
        if (c == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        else
        {
            this.gameObject.SetActive(true);
        }

        m_talkStr = talk;
        m_talkName = name;
        call = c;

        descLen = getDescLength(m_talkStr);


        // A name of "-1" means no speaker name is shown.
        if (m_talkName == "-1")
        {
            nameLabel.text = string.Empty;
        }
        else
        {
            nameLabel.text = m_talkName;
        }
    }

    public void play()
    {
        rateSpeed = 1;

        isBeginUpdate = true;
        isBeginWait = false;
    }

    /// <summary>
    /// Reaching the visible length clamps the count and switches from revealing to the wait phase.
    /// </summary>
    private void setShowWords(int count)
    {

        if (count >= descLen)
        {
            count = descLen;
            isBeginUpdate = false;
            isBeginWait = true;
        }
        talkWords = count;

        string desc = setRichText(m_talkStr, talkWords);
        desc = "[FFF3D6]"+desc+"[-]";
        detailsLabel.text = desc;
    }

    /// <summary>
    /// During the wait this finishes the line immediately. While revealing, it raises the speed
    /// tenfold, to 400 characters per second, until play resets it.
    /// </summary>
    public void setAllShowWords(){

        if (isBeginWait)
        {
            isBeginWait = false;
            callBack();
        }
        else
        {
            rateSpeed = 10;
        }
    }

    private void callBack()
    {
        if (call != null)
        {
            call();
        }
    }

    /// <summary>
    /// 设置当前显示文字的数量
    /// </summary>
    /// <param name="desc"></param>
    /// <param name="len"></param>
    /// <returns></returns>
    private string setRichText(string desc, int len)
    {
        // Copies the prefix of desc that holds len visible characters. Any '[' with a ']' seven
        // places later counts as an opening colour tag, and any three-character bracket pair such
        // as [-] counts as a closing one. Both are copied but not counted. Tags still open at the
        // cut are closed with [-], so "[FF0000]abc[-]d" with len 2 gives "[FF0000]ab[-]".
        string ss = string.Empty;

        int strLen = 0;
        int count = 0;

        int i = 0;
        while (i < desc.Length)
        {
            if (desc[i] == '[' && ((i + 7) < desc.Length) && desc[i + 7] == ']')
            {
                count++;
                i += 8;
                strLen += 8;
            }
            else if (desc[i] == '[' && ((i + 2) < desc.Length) && desc[i + 2] == ']')
            {
                count--;
                i += 3;
                strLen += 3;
            }
            else
            {
                len--;
                strLen++;
                i++;
                if (len <= 0)
                {
                    break;
                }
            }
        }

        ss = desc.Substring(0, strLen);

        for (int j = 0; j < count; ++j)
        {
            ss += "[-]";
        }


        return ss;
    }

    /// <summary>
    /// Counts visible characters with the same tag rules as setRichText, e.g. 4 for
    /// "[FF0000]abc[-]d".
    /// </summary>
    private int getDescLength(string desc)
    {
        int len = 0;
        int i = 0;
        while (i < desc.Length)
        {
            if (desc[i] == '[' && ((i + 7) < desc.Length) && desc[i + 7] == ']')
            {
                i += 8;
            }
            else if (desc[i] == '[' && ((i + 2) < desc.Length) && desc[i + 2] == ']')
            {
                i += 3;
            }
            else
            {
                len++;
                i++;
            }
        }

        return len;
    }
    
}
