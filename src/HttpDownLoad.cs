/*
 * Fetches a file into targetFilename, either by copying a local path or by an HTTP(S) transfer on
 * a background thread. The transfer resumes from the bytes already in the target file and updates
 * progress and isDone, which the caller polls. Close sets a flag that the thread checks between
 * chunks.
 */
using UnityEngine;
using System.Net;
using System.IO;
using System.Threading;

public class HttpDownLoad
{

    private bool isStop = false;

    //当前进度
    public float progress { get; private set; }

    //是否完成
    public bool isDone { get; private set; }

    //现成
    Thread thread;

    /// <summary>
    /// 下载
    /// </summary>
    /// <param name="url"></param>
    /// <param name="targetFilename"></param>
    public void DownLoad(string url, string targetFilename)
    {
        //这里通过http，或者https再或者ftp判断大规模文件是通过http下载，否则就是通过本地路径或者sd路径进行复制
		if (!url.Contains("http://") && !url.Contains("https://"))
		{
			try
			{
				File.Copy(url, targetFilename, true);
			}
			catch (IOException ex)
			{
				Debug.Log(ex.ToString());
			}
			isDone = true;
			progress = 1.0f;
			return;
		}
        isStop = false;
        thread = new Thread(() => {
				// OpenOrCreate keeps existing bytes, so fs.Length is the amount already
				// downloaded.
				FileStream fs = new FileStream(targetFilename, FileMode.OpenOrCreate, FileAccess.Write);
            long curlen = fs.Length;
            long length = GetLength(url);
            // Example: with 4000 of 10000 bytes present, it seeks to 4000, requests the range from
            // 4000, and progress climbs from 0.4. A file already at full length skips the request.
            if (curlen < length)
            {
                fs.Seek(curlen, SeekOrigin.Begin);
                HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.AddRange((int)curlen);

                Stream stream = httpWebRequest.GetResponse().GetResponseStream();

                byte[] bytes = new byte[1024];

                int length2 = stream.Read(bytes, 0, bytes.Length);
					while (length2 > 0)
                {
						// The stop flag is checked once per 1024-byte chunk, leaving a partial
						// file that a later call resumes.
						if (isStop)
						{
							break;
						}
                    fs.Write(bytes, 0, length2);
                    curlen += length2;
                    progress = (float)curlen / length;
                    length2 = stream.Read(bytes, 0, bytes.Length);
                }

                //关闭流
                stream.Close();
                stream.Dispose();
            }
            else
            {
                this.progress = 1.0f;
            }
            fs.Close();
            fs.Dispose();
            //如果进度1  表示完成
            if (progress == 1.0f)
            {
                isDone = true;
				}
        });
        //设置为后台
        thread.IsBackground = true;
        thread.Start();
    }
    long GetLength(string url)
    {

        HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
        // A HEAD request returns headers only; when the server sends no length, ContentLength is
        // -1 and the download branch is skipped.
        httpWebRequest.Method = "HEAD";
        HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
        long contentLength = httpWebResponse.ContentLength;
        httpWebResponse.Close();

        return contentLength;
    }
    public void Close()
    {
        isStop = true;
    }
}
