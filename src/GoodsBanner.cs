using System;
using System.Collections;
using System.IO;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// 磁力方商品卡片: one goods card of CiLiFang_Panel's lists (ButtonPrefabs/GoodsBanner). The panel
/// fills its texts and addresses and calls LoadImage; a tap opens the goods' shop page.
/// </summary>
public class GoodsBanner : MonoBehaviour
{
    /// <summary>
    /// 商品图片地址 / 购买地址
    /// </summary>
    public string icon_url;
    public string buy_url;
    public Text Money;
    public Text fukuan;
    public Text Name;
    public Text Name2;
    public Image icon;

    void Awake()
    {
        Money = UnityHelper.Find(transform, "Money").GetComponent<Text>();
        fukuan = UnityHelper.Find(transform, "fukuan").GetComponent<Text>();
        Name = UnityHelper.Find(transform, "Name").GetComponent<Text>();
        Name2 = UnityHelper.Find(transform, "Name2").GetComponent<Text>();
        icon = UnityHelper.Find(transform, "icon").GetComponent<Image>();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!string.IsNullOrEmpty(buy_url))
            {
                Application.OpenURL(buy_url);
            }
        });
    }

    /// <summary>
    /// 加载商品图片: from the copy kept under persistentDataPath, else downloaded and kept, as
    /// CiLiFang_Panel loads its banners.
    /// </summary>
    public void LoadImage()
    {
        if (!string.IsNullOrEmpty(icon_url))
        {
            StartCoroutine(GetImage(icon_url));
        }
    }

    IEnumerator GetImage(string url)
    {
        string DataPath = Application.persistentDataPath + String.Format("/{0:G}.png", CommonUtil.md5Encrypt(url, 32));
        bool cached = File.Exists(DataPath);
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(cached ? "file:///" + DataPath : url))
        {
            yield return www.SendWebRequest();
            if (www.isHttpError || www.isNetworkError)
            {
                Debuger.Log(www.error);
                yield break;
            }
            Texture2D texture = DownloadHandlerTexture.GetContent(www);
            icon.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if (!cached)
            {
                Global_Data.Instance.SaveNetImage(texture, DataPath);
            }
        }
    }
}
