/*
 * Sends GET and form POST requests and downloads images as sprites, each through a coroutine on
 * this component that hands the result to a callback. POST requests share one header store: when
 * it holds a Set-Cookie entry, that value is sent as the Cookie header, otherwise the headers of
 * the next 200 response are kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Http : MonoBehaviour {

	// HTTP连接类
	public static Http inst;
	private void Awake()
    {
        inst = this;
    }
	private class HttpPostData
	{
		public Dictionary<string, string> Header = new Dictionary<string, string>();
	}

	/// <summary>
	/// Header store shared by every POST from this component; it starts empty, so the first POST
	/// goes without a cookie.
	/// </summary>
	HttpPostData httpPostData = new HttpPostData();


	/// <summary>
	/// 向指定url发送Post请求
	/// </summary>
	/// <param name="url"></param>
	/// <param name="cb">请求后的回调方法，参数返回请求后的数据(指定ur)</param>
	/// <param name="data">参数</param>
	public void HttpPost(string url, callback<string> cb, KeyValuePair<string, string>[] data)
	{
		StartCoroutine(PostFun(url, cb, data));

	}
	/// <summary>
	/// 向指定Url发送Get请求
	/// </summary>
	/// <param name="Url"></param>
	/// <param name="success"></param>
	public void HttpGet(string Url, callback<string> success, callback<string> fail = null)
    {
		if (fail == null) {
			fail = (string s) => {
				print(s);
			};
		}
        StartCoroutine(HttpGets(Url,success, fail));
	}

	IEnumerator PostFun(string url, callback<string> cb, params KeyValuePair<string, string>[] postdata)
	{
			WWWForm form = new WWWForm();
			bool isNeedSaveHeader = false;
			foreach (var k in postdata)
			{
				form.AddField(k.Key, k.Value);

			}
			UnityWebRequest request = UnityWebRequest.Post(url, form);

			if (httpPostData.Header != null && httpPostData.Header.ContainsKey("Set-Cookie"))
			{
				request.SetRequestHeader("Cookie", httpPostData.Header["Set-Cookie"]);
			}
			else
			{
				isNeedSaveHeader = true;
			}

			yield return request.Send();
			if (request.responseCode == 200)
			{
				string html = request.downloadHandler.text;
				cb(html);
				// Headers are stored only after a 200 response to a request sent without a cookie;
				// on any other status cb is not called and only the code is printed.
				if (isNeedSaveHeader)
				{
					Dictionary<string, string> headers = request.GetResponseHeaders();
					httpPostData.Header = headers;
				}
			}
			else
			{
				print("http error:" + request.responseCode);
			}
		
	}


	IEnumerator HttpGets(string Url, callback<string> success, callback<string> fail)
    {
        WWW www = new WWW(Url);
        yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			success(www.text);
		}
        else
        {
			fail(www.text);
		}
    }

    /// <summary>
    /// 异步方式 下载图片
    /// </summary>
    /// <param name="url">图片的http地址</param>
    /// <param name="callback">下载完成后调用的callback函数</param>
    /// <param name="GiveUpTime">下载时的超时时间</param>
    public void DownloadImg(string url, callback<Sprite> callback, float GiveUpTime = 120)
    {
        // A negative timeout becomes 100 seconds; zero is kept, so the download gives up on the
        // first frame it is not done.
        if (GiveUpTime < 0)
        {
            GiveUpTime = 100;
        }
        StartCoroutine(DownloadImgs(url, callback, GiveUpTime));
    }

    /// <summary>
    /// 开启协程下载
    /// </summary>
    /// <param name="url"></param>
    /// <param name="call"></param>
    /// <param name="GiveUpTime"></param>
    /// <returns></returns>
    IEnumerator DownloadImgs(string url, callback<Sprite> call, float GiveUpTime)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            // The timeout counts down by frame time, so 120 at 60 fps expires after about 7200
            // frames, and the callback then gets null.
            GiveUpTime -= Time.deltaTime;
            if (GiveUpTime<0)
            {
                call(null);
                Debug.LogError("Download img error:OverTime");
                yield break;
            }
            yield return null;
        }
        // On a download error only a log entry is written and call is not invoked.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Download img error:" + www.error);
        }
        else
        {
            try
            {
                Texture2D texture = www.texture;
                // The sprite covers the whole texture with its pivot at the bottom-left corner; if
                // creation throws, the error is logged and call is not invoked.
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                call(sprite);
            }
            catch
            {
                
                Debug.LogError("Sprite load error!");
            }
        }
    }
}
