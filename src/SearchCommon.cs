/*
 * Static client for the idiom services. Each lookup formats its URL with the word, does a blocking
 * GET through HttpHelper, decodes the reply as UTF-8, logs the URL and the body, and deserializes
 * the body with Json.NET into a response wrapper whose data it returns. The three idiom lookups
 * send the same Authorization header built from AppCode, while the picture puzzle uses a fixed URL
 * and no header. No call depends on another, but each one blocks the calling thread until its
 * reply arrives.
 */
using System.Collections.Generic;
using System.Text;
using EasierHttp;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public static class SearchCommon 
{
    /// <summary>
    /// CYGS, CYZD and GSDQ send this as the Authorization header, prefixed with "AppCode " and a
    /// space.
    /// </summary>
    public static string AppCode = "YOUR_APP_CODE";
    /// <summary>
    /// string.Format replaces {0} with the searched word.
    /// </summary>
    public static string cydg_url = "https://api.topthink.com/chengyu/allusion?word={0}";
    public static string cyzd_url = "https://api.topthink.com/chengyu/query?word={0}";
    //成语的故事
    public static string gsdq_url = "https://api.topthink.com/wiki/story?word={0}&num=1";
    //看图猜成语
    public static string ktccy_url = "https://xiaoapi.cn/API/game_ktccy.php?msg=开始游戏&id=YOUR_ID";

    //保存结果的容器
    public static Dictionary<string, Idiom> _cache = new Dictionary<string, Idiom>();

  


    //查成语典故
    public static dgStruct CYGS(string word)
    {
        // Each call builds a fresh header dictionary; the query sits in the URL, so the parameter
        // dictionary passed to GetBytes stays empty.
        Dictionary<string, string> heads = new Dictionary<string, string>();
        heads.Add("Authorization", string.Format("AppCode {0}", AppCode));

        string url = string.Format(cydg_url, word);
        Debug.Log(url);
        string returnData = Encoding.UTF8.GetString(HttpHelper.GetBytes(url, new Dictionary<string, string>(), heads));
        Debug.Log(returnData);

        // Only the first element of data is used; an idiom the service does not know gives null.
        cydgResponese cydg = JsonConvert.DeserializeObject<cydgResponese>(returnData);
        if (cydg.data == null || cydg.data.Length == 0)
            return null;
        Debug.Log(cydg.data[0].chuchu);

        return cydg.data[0];
    }
    /// <summary>
    /// Json.NET fills these public fields from the reply's keys of the same names; nothing in this
    /// class reads code or message.
    /// </summary>
    public class cydgResponese
    {
        public int code;
        public string message;
        public dgStruct[] data;


    }

    //查成语典故返回数据
    public class dgStruct
    {
        /// <summary>
        /// PopDicView indexes chengyu character by character and puts chuchu in its source label.
        /// </summary>
        public string chengyu;
        public string pinyin;
        public string diangu;
        public string chuchu;
        public string fanli;
    }
    //查成语字典
    public static zdStruct CYZD(string word)
    {
        Dictionary<string, string> heads = new Dictionary<string, string>();
        heads.Add("Authorization", string.Format("AppCode {0}", AppCode));

        string url = string.Format(cyzd_url, word);
        Debug.Log(url);
        string returnData = Encoding.UTF8.GetString(HttpHelper.GetBytes(url, new Dictionary<string, string>(), heads));
        Debug.Log(returnData);

        cyzdResponese cyzd = JsonConvert.DeserializeObject<cyzdResponese>(returnData);
        // data is a single object here, so only its absence is checked, not a length; a missing
        // data gives null.
        if (cyzd.data == null)
            return null;
        Debug.Log(cyzd.data.pinyin);

        return cyzd.data;
    }
    public class cyzdResponese
    {
        public int code;
        public string message;
        public zdStruct data;


    }

    //查成语字典
    public class zdStruct
    {
        public string bushou;
        public string head;
        /// <summary>
        /// pinyin is expected as space-separated syllables, since PopDicView splits it on spaces.
        /// </summary>
        public string pinyin;
        public string chengyujs;
        /// <summary>
        /// The trailing underscore keeps the field name distinct from the C# keyword "from"; the
        /// JSON key is "from".
        /// </summary>
        [JsonProperty("from")]
        public string from_;
        public string example;
        public string yufa;
        public string ciyujs;
        public string yinzhengjs;
        /// <summary>
        /// tongyi and fanyi come from JSON arrays of strings.
        /// </summary>
        public List<string> tongyi;
        public List<string> fanyi;
    }
    //成语的故事
    public static gsStruct GSDQ(string word)
    {
        Dictionary<string, string> heads = new Dictionary<string, string>();
        heads.Add("Authorization", string.Format("AppCode {0}", AppCode));

        string url = string.Format(gsdq_url, word);
        Debug.Log(url);
        string returnData = Encoding.UTF8.GetString(HttpHelper.GetBytes(url, new Dictionary<string, string>(), heads));
        Debug.Log(returnData);

        gsdqResponese gsdq = JsonConvert.DeserializeObject<gsdqResponese>(returnData);
        // The URL asks for a single story with num=1, and only data[0] is returned; an empty or
        // missing array gives null.
        if (gsdq.data == null || gsdq.data.Length == 0)
            return null;
        Debug.Log(gsdq.data[0].content);

        return gsdq.data[0];
    }
    public class gsdqResponese
    {
        public int code;
        public string message;
        public gsStruct[] data;
    }

    //成语的故事
    public class gsStruct
    {
        public int storytype;
        public string title;
        public string content;
    }

    //看图猜成语
    public static ktccyStruct KTCCY()
    {
        // The puzzle service gets no Authorization header, so this dictionary stays empty.
        Dictionary<string, string> heads = new Dictionary<string, string>();

        string url = ktccy_url;
        Debug.Log(url);
        string returnData = Encoding.UTF8.GetString(HttpHelper.GetBytes(url, new Dictionary<string, string>(), heads));
        Debug.Log(returnData);

        ktccyResponese ktccy = JsonConvert.DeserializeObject<ktccyResponese>(returnData);
        Debug.Log(ktccy.data.pic);

        return ktccy.data;
    }
    public class ktccyResponese
    {
        public int code;
        public string tips;
        /// <summary>
        /// data is a single object that holds the picture address and the answer.
        /// </summary>
        public ktccyStruct data;
    }

    

    //看图猜成语
    public class ktccyStruct
    {
        /// <summary>
        /// answer is one string whose characters PicViewItem spreads over separate labels.
        /// </summary>
        public string msg;
        //图片
        public string pic;
        //游戏答案
        public string answer;
    }
    /// <summary>
    /// Gathers answer, pinyin, meaning, source, story and picture in one object; it is the value
    /// type of _cache, which is keyed by string.
    /// </summary>
    public class Idiom
    {
        //答案
        public string cy;
        //拼音
        public string py;
        //释义
        public string sy;
        //出处
        public string cc;
        //故事
        public string gs;
        //图片
        public string pic;
    }
}
