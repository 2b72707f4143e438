/*
 * Static helpers used across the game: random numbers, rounding, colour conversion, UI raycasts
 * and image material reset, particle restarts, reward-string parsing, time span text, Unix-second
 * conversion, screen capture, texture resizing, JSON pretty-printing and random GB2312 characters.
 * StrUtil beside it looks up text for a key, joins lists and checks strings for any of nine
 * punctuation characters. The time text helpers go through StrUtil.GetText, which as written
 * returns the key itself with literal backslash-n pairs turned into newlines, so each key string
 * doubles as its own text or format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

public static class Util
{
    public enum ImageColorType
    {
        Normal = 0,
        Gray = 1
    }

    /// <summary>
    /// 检查字符串里是否有中文
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool hasCn(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }

        for (int i = 0; i < str.Length; i++)
        {
            // Each character is tested on its own against the range U+4E00 to U+9FA5, and the
            // first match returns true.
            if (Regex.IsMatch(str[i].ToString(), @"[\u4e00-\u9fa5]+"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 范围内取随机数 {max, min}
    /// </summary>
    public static int rand_range(int min, int max)
    {
        // Unity's int Range excludes its max, so adding 1 makes max reachable: rand_range(1, 6)
        // returns 1 to 6.
        return UnityEngine.Random.Range(min, max + 1);
    }

    /// <summary>
    /// 创建，并打乱从min到max范围内的int类型值
    /// </summary>
    public static List<int> rand_list(int min, int max)
    {
        List<int> mIds = new List<int>();

        List<int> msSource = new List<int>();
        for (int i = min; i <= max; i++)
        {
            msSource.Add(i);
        }

        do
        {
            // Each pass picks a random remaining value, moves it to the result and drops it from
            // the source, so every value from min to max appears once: 3 to 5 gives some order of
            // 3, 4 and 5.
            int lsIndex = rand_range(0, msSource.Count - 1);
            mIds.Add(msSource[lsIndex]);
            msSource.RemoveAt(lsIndex);
        } while (mIds.Count < (max - min + 1));

        return mIds;
    }

    /// <summary>
    /// 向上取整
    /// </summary>
    public static int floor_int(float f_value)
    {
        // Rounds the magnitude up and keeps the sign, so 1.2 gives 2 and -1.2 gives -2; whole
        // numbers and 0 stay as they are.
        int temp = 1;
        if (f_value < 0) temp = -1;
        int ret = (int)Mathf.Ceil(temp * f_value);
        return temp * ret;
    }

    public static string NumberFormat(float number)
    {
        // Uses float's default ToString, with no rounding or grouping added.
        return number.ToString();
    }

    /// <summary>
    /// 中国式取整，遇到.5进一取整
    /// 不作判断若为整数则操作会引起float精度丢失。
    /// </summary>
    public static int ChineseRound(float floatValue)
    {
        // Halves round away from zero: 2.5 gives 3, -2.5 gives -3 and 2.4 gives 2. The value is
        // first truncated toward zero, then 1 is added in the sign's direction when the dropped
        // fraction is at least 0.5.
        int sNum = floatValue > 0 ? 1 : -1;
        int value = floatValue > 0 ? Mathf.FloorToInt(floatValue) : Mathf.CeilToInt(floatValue);
        if (Mathf.Abs(floatValue) - Mathf.Abs(value) - 0.5f >= 0)
        {
            value += sNum;
        }

        return value;
    }

    /// <summary>
    /// int转Color32
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Color32 IntToColor(int v)
    {
        Color32 color;
        // Reads 0xRRGGBB from the low three bytes and ignores the top byte: 0x336699 gives r 51, g
        // 102, b 153, and alpha is always 255.
        color.r = (byte)((v >> 0x10) & 0xff);
        color.g = (byte)((v >> 8) & 0xff);
        color.b = (byte)(v & 0xff);
        color.a = (byte)0xff;
        return color;
    }

    public static bool IsPointerOverUIObject()
    {
        // Needs an EventSystem in the scene. Returns true when any raycaster hits anything at the
        // mouse position, so non-UI raycasters count too.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public static void SetImageColor(GameObject obj, ImageColorType colorType)
    {
        // Includes inactive children and the object itself.
        Image[] imgs = obj.transform.GetComponentsInChildren<Image>(true);
        foreach (var img in imgs)
        {
            SetImageColor(img, colorType);
        }
    }

    public static void SetImageColor(Image image, ImageColorType colorType)
    {
        switch (colorType)
        {
            // Clearing the material makes the Image fall back to its default UI material.
            case ImageColorType.Normal:
                image.material = null;
                break;
        }
    }

    public static void GrayButton(Button btn)
    {
        btn.interactable = false;
        Util.SetImageColor(btn.gameObject.GetComponent<Image>(), ImageColorType.Gray);
    }

    public static void PlayParticleSystem(GameObject obj, bool isMute = false)
    {
        ParticleSystem[] mPSystems = obj.GetComponentsInChildren<ParticleSystem>();

        // All systems stop before any plays, and Play(true) includes child systems, so the effects
        // restart from the beginning.
        foreach (var system in mPSystems)
            system.Stop();
        foreach (var system in mPSystems)
            system.Play(true);
    }

    public static void StartCameraShaking(Camera camera, GameObject particle)
    {
        // Includes components on the particle object itself; inactive children are skipped.
        CameraShake[] cameraShake = particle.GetComponentsInChildren<CameraShake>();
        for (int i = 0; i < cameraShake.Length; i++)
        {
            cameraShake[i].SetCamera(camera);
            cameraShake[i].startShaking();
        }
    }

    #region 字符串转对象

    /// <summary>
    /// 将奖励格式的string转对象
    /// 奖励格式1:1,2,3;2:5,6,7这将转换为
    /// Dictionary《1,2,3》《2,5,6,7》
    /// </summary>
    public static Dictionary<int, List<int>> StringToReward(string rewardStr)
    {
        Dictionary<int, List<int>> rewardDic = new Dictionary<int, List<int>>();
        var rewards = rewardStr.Split(';');
        // Example: "1:1,2,3;2:5,6,7" maps 1 to [1,2,3] and 2 to [5,6,7]. Empty segments and
        // segments without ':' are skipped, and a repeated key makes Dictionary.Add throw.
        for (int i = 0; i < rewards.Length; i++)
        {
            var reward = rewards[i];
            if (string.IsNullOrEmpty(reward)) continue;
            var items = new List<int>();
            string[] currency = reward.Split(':');
            if (currency.Length < 2) continue;
            string[] itemDatas = currency[1].Split(',');
            foreach (var itemData in itemDatas)
            {
                items.Add(int.Parse(itemData));
            }

            // Keys are the number before ':'. int.Parse throws on a bad number.
            rewardDic.Add(int.Parse(currency[0]), items);
        }

        return rewardDic;
    }

    #endregion

    public static TimeSpan RemainingTime(int startTime, int endTime)
    {
        // Both second counts go through ConvertIntToDateTime, so the span is end minus start:
        // start 100 and end 160 give one minute.
        DateTime startDataTime = ConvertIntToDateTime(startTime);
        DateTime endDataTime = ConvertIntToDateTime(endTime);
        return RemainingTime(startDataTime, endDataTime); 
    }

    public static TimeSpan RemainingTime(DateTime startTime, DateTime endTime)
    {
        // Negative when end is before start.
        return endTime - startTime;
    }

    public static TimeSpan RemainingTime(int endTime)
    {
        // Measured from TimeManager's NowIntServer value.
        return RemainingTime(TimeManager.Instance.NowIntServer, endTime);
    }

    public static TimeSpan RemainingTime(DateTime endTime)
    {
        return RemainingTime(TimeManager.Instance.NowDateServer, endTime);
    }

    public static string GetTimeSpanStr(TimeSpan timeSpan)
    {
        string strDay = StrUtil.GetText("str_day");
        string strHour = StrUtil.GetText("str_hour");
        string strMinute = StrUtil.GetText("str_minute");
        string strSecond = StrUtil.GetText("str_second");
        // Shows only the largest unit whose total is at least one, using that unit's component: 1
        // day 5 hours shows 1 with the day text, and 90 minutes shows 1 with the hour text. Spans
        // under a second, negative ones included, show 0 seconds.
        if (timeSpan.TotalDays >= 1)
        {
            return string.Format("{0}{1}", timeSpan.Days, strDay);
        }
        else if (timeSpan.TotalHours >= 1)
        {
            return string.Format("{0}{1}", timeSpan.Hours, strHour);
        }
        else if (timeSpan.TotalMinutes >= 1)
        {
            return string.Format("{0}{1}", timeSpan.Minutes, strMinute);
        }
        else if (timeSpan.TotalSeconds >= 1)
        {
            return string.Format("{0}{1}", timeSpan.Seconds, strSecond);
        }
        else
        {
            return string.Format("{0}{1}", 0, strSecond);
        }
    }
    
    public static string GetLeftTimeSpanStr(TimeSpan timeSpan)
    {
        string strDay = StrUtil.GetText("prefab_explore6");
        string strHour = StrUtil.GetText("prefab_explore7");
        string strMinute = StrUtil.GetText("prefab_explore8");
        string strSecond = StrUtil.GetText("prefab_explore9");
        // Same unit choice as GetTimeSpanStr, but the looked-up text is the format string, with
        // the count as {0}.
        if (timeSpan.TotalDays >= 1)
        {
            return string.Format(strDay, timeSpan.Days);
        }
        else if (timeSpan.TotalHours >= 1)
        {
            return string.Format(strHour, timeSpan.Hours);
        }
        else if (timeSpan.TotalMinutes >= 1)
        {
            return string.Format(strMinute, timeSpan.Minutes);
        }
        else if (timeSpan.TotalSeconds >= 1)
        {
            return string.Format(strSecond, timeSpan.Seconds);
        }
        else
        {
            return string.Format(strSecond, 0);
        }
    }

    /// <summary>
    /// 获取时间 00:00:00
    /// </summary>
    /// <param name="timeSpan"></param>
    /// <returns></returns>
    public static string GetTimeSpanStrHHMMSS(TimeSpan timeSpan)
    {
        // Hours come from TotalHours so whole days fold into them: 1 day 2 hours 3 minutes 4
        // seconds gives 26:03:04.
        int hour = (int) timeSpan.TotalHours;
        int min = timeSpan.Minutes;
        int second = timeSpan.Seconds;

        string text = string.Format("{0}:{1:D2}:{2:D2}", hour, min, second);

        return text;
    }

    public static string GetTimeSpanRoughStr(TimeSpan ts)
    {
        //1年前，1个月前，5天前，2小时前，2分钟前，2秒前
        if (Math.Floor(ts.TotalDays) >= 365)
        {
            return ((int) Math.Floor(ts.TotalDays) / 365) + StrUtil.GetText("Str_Year_ago");
        }
        else if (Math.Floor(ts.TotalDays) >= 30)
        {
            return ((int) Math.Floor(ts.TotalDays) / 30) + StrUtil.GetText("Str_Month_ago");
        }
        else if (Math.Floor(ts.TotalDays) >= 1)
        {
            return ((int) Math.Floor(ts.TotalDays)) + StrUtil.GetText("Str_Days_ago");
        }
        else if (Math.Floor(ts.TotalHours) >= 1)
        {
            return ((int) Math.Floor(ts.TotalHours)) + StrUtil.GetText("Str_Hours_ago");
        }
        else if (Math.Floor(ts.TotalMinutes) >= 1)
        {
            return ((int) Math.Floor(ts.TotalMinutes)) + StrUtil.GetText("Str_Minutes_ago");
        }
        else if (ts.TotalSeconds <= 0)
        {
            return 1 + StrUtil.GetText("Str_Second_ago");
        }
        else
        {
            return ((int) Math.Floor(ts.TotalSeconds)) + StrUtil.GetText("Str_Second_ago");
        }
    }

    public static string GetLeftOneTimeStr(TimeSpan leftTime)
    {
        string result;
        // Over 24 hours shows whole days; over 1 hour shows whole hours; otherwise it shows
        // minutes, with a minimum of 1. So exactly 24 hours shows 24 hours, exactly 1 hour shows
        // 60 minutes, and 20 seconds shows 1 minute.
        if (leftTime.TotalHours > 24)
        {
            result = StrUtil.GetText("prefab_title_tower22", (int) leftTime.TotalDays);
        }
        else if (leftTime.TotalHours > 1)
        {
            result = StrUtil.GetText("prefab_title_tower20", (int) leftTime.TotalHours);
        }
        else
        {
            double minutes = leftTime.TotalMinutes >= 1 ? leftTime.TotalMinutes : 1;
            result = StrUtil.GetText("prefab_title_tower21", (int) minutes);
        }

        return result;
    }

    /// <summary>
    /// 获取剩余时间的文字描述
    /// </summary>
    /// <param name="leftTime"></param>
    /// <returns></returns>
    public static string GetLeftTimeStr(TimeSpan leftTime)
    {
        string result;
        // Each branch except the last passes two fields: 1 day 3 hours gives days 1 and hours 3.
        // Exactly one minute falls to the seconds text with Seconds 0.
        if (leftTime.TotalHours > 24)
        {
            result = StrUtil.GetText("ui_system_info20", leftTime.Days, leftTime.Hours);
        }
        else if (leftTime.TotalHours > 1)
        {
            result = StrUtil.GetText("ui_system_info21", leftTime.Hours, leftTime.Minutes);
        }
        else if (leftTime.TotalMinutes > 1)
        {
            result = StrUtil.GetText("ui_system_info22", leftTime.Minutes, leftTime.Seconds);
        }
        else
        {
            result = StrUtil.GetText("ui_system_info23", leftTime.Seconds);
        }

        return result;
    }

    /// <summary>
    /// 把DateTime转化为从1970开始的秒数
    /// </summary>
    /// <returns></returns>
    public static int ConvertDateTimeToInt(DateTime time)
    {
        // The epoch start is converted by the current time zone before subtracting, and the int
        // cast drops fractional seconds.
        var start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        var second = (int) (time - start).TotalSeconds;
        return second;
    }

    /// <summary>
    /// 把从1970开始的秒数转化为DateTime
    /// </summary>
    /// <returns></returns>
    public static DateTime ConvertIntToDateTime(int timeStamp)
    {
        var start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies by 10,000,000, the ticks in a second: 60 becomes
        // 600000000 ticks, one minute after the epoch start. Negative values parse the same way.
        long transTicks = long.Parse(timeStamp.ToString() + "0000000");
        TimeSpan toNow = new TimeSpan(transTicks);
        return start.Add(toNow);
    }

    /// <summary>
    /// Log and ColorLog print only when this returns true.
    /// </summary>
    public static bool DebugMode()
    {
        return false;
    }

    public static void Log(string msg)
    {
        if (DebugMode())
        {
            Debug.Log(msg);
        }
    }

    public static void ColorLog(string msg, string color)
    {
        // Wraps msg in a Unity rich-text color tag, for example with color "red".
        Log(string.Format("<color={0}>{1}</color>", color, msg));
    }

    public static bool IsPhoneNumber(string phoneNumber)
    {
        // Matches eleven digits in all: a three-digit prefix from the listed set, then eight
        // digits, with nothing before or after. A null argument throws.
        return Regex.IsMatch(phoneNumber, @"^(13[0-9]|14[579]|15[0-35-9]|16[6]|17[0135678]|18[0-9]|19[89])\d{8}$");
    }

    public static System.Collections.IEnumerator CapturePanelImageCoroutine(
        float panel_width, float panel_height, string img_path, Vector2 panel_pos = new Vector2())
    {
        Vector2 panel_size = new Vector2(panel_width, panel_height);
        // Waits for the end of the frame so ReadPixels copies the finished screen image.
        yield return new WaitForEndOfFrame();
        Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
        // Needs a GameObject named UI Canvas; its size gives the canvas-to-screen scale.
        Vector2 UI_ScreenSize = GameObject.Find("UI Canvas").GetComponent<RectTransform>().sizeDelta;
        // 缩放比例
        float ratio_width = screenRect.width / UI_ScreenSize.x;
        float ratio_height = screenRect.height / UI_ScreenSize.y;
        Texture2D tempTexture = new Texture2D((int) (panel_size.x * ratio_width), (int) (panel_size.y * ratio_height),
            TextureFormat.RGB24, false);

        // 目标截图区域 左下角世界坐标
        float x = (UI_ScreenSize.x - panel_size.x) / 2 / UI_ScreenSize.x;
        float y = (UI_ScreenSize.y - panel_size.y) / 2 / UI_ScreenSize.y;
        // The panel is taken as centred on screen and shifted by panel_pos in canvas units.
        // Example: a 1920x1080 screen, a 960x540 canvas and a 400x200 panel give ratio 2, an
        // 800x400 texture and a start of 560, 340 before the shift.
        int start_x = (int) (Screen.width * x + panel_pos.x * ratio_width);
        int start_y = (int) (Screen.height * y + panel_pos.y * ratio_height);

        // img_path needs a '/'; the part before the last one is created as a folder if missing.
        int lastSplashPos = img_path.LastIndexOf('/');
        string folder = img_path.Substring(0, lastSplashPos);
        string fileName = img_path.Substring(lastSplashPos);

        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        tempTexture.ReadPixels(
            new Rect(start_x, start_y, panel_size.x * ratio_width, panel_size.y * ratio_height), 0, 0);
        tempTexture.Apply();
        var bytes = tempTexture.EncodeToJPG();
        // The texture is destroyed once encoded; a failed write is only logged.
        UnityEngine.Object.Destroy(tempTexture);
        try
        {
            File.WriteAllBytes(folder + "/" + fileName, bytes);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public static Texture2D Resize(Texture2D source, int newWidth, int newHeight)
    {
        // Sets the source's filterMode to Point and leaves it that way, so the copy is a
        // nearest-pixel scale.
        source.filterMode = FilterMode.Point;
        RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight);
        rt.filterMode = FilterMode.Point;
        // ReadPixels reads from the active render texture, so rt is made active for the read, then
        // unset and released. The caller owns the returned texture.
        RenderTexture.active = rt;
        Graphics.Blit(source, rt);
        Texture2D nTex = new Texture2D(newWidth, newHeight);
        nTex.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
        nTex.Apply();
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);
        return nTex;
    }

    /// <summary>
    /// 获取两个位置相比较的朝向
    /// </summary>
    /// <param name="actor_position"></param>
    /// <param name="target_position"></param>
    /// <returns></returns>
    public static Vector2 GetDirVec2(Vector3 actor_position, Vector3 target_position)
    {
        Vector2 dir = new Vector2(0, 0);
        // Each axis gets the sign of target minus actor, or 0 when they are equal, and z is
        // ignored: actor (0,0) and target (3,-2) give (1,-1).
        if (target_position.x - actor_position.x > 0)
            dir.x = 1;
        else if (target_position.x - actor_position.x < 0)
            dir.x = -1;

        if (target_position.y - actor_position.y > 0)
            dir.y = 1;
        else if (target_position.y - actor_position.y < 0)
            dir.y = -1;

        return dir;
    }

    public static string FormatJsonString(string str)
    {
        JsonSerializer serializer = new JsonSerializer();
        JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(str));
        // Parses into a generic object and writes it back indented with four spaces. When parsing
        // yields null the input is returned unchanged, and invalid JSON makes Json.NET throw.
        object obj = serializer.Deserialize(reader);
        if (obj != null)
        {
            System.IO.StringWriter sw = new System.IO.StringWriter();
            JsonTextWriter writer = new JsonTextWriter(sw)
            {
                Formatting = Newtonsoft.Json.Formatting.Indented,
                Indentation = 4,
                IndentChar = ' '
            };
            serializer.Serialize(writer, obj);
            return sw.ToString();
        }
        else
        {
            return str;
        }
    }

    public static List<string> GenerateChineseWords(int count)
    {
        List<string> words = new List<string>();
        System.Random rd = new System.Random();
        System.Text.Encoding gb = System.Text.Encoding.GetEncoding("gb2312");

        for (int i = 0; i < count; i++)
        {
            int regionCode, positionCode;

            // Random.Next excludes its upper bound, so the first code is 16 to 55 and the second
            // is 1 to 94, or 1 to 89 when the first is 55.
            regionCode = rd.Next(16, 56);
            if (regionCode == 55)
            {
                positionCode = rd.Next(1, 90);
            }
            else
            {
                positionCode = rd.Next(1, 95);
            }

            // Adding 160 to each code gives the two GB2312 bytes, so codes 16 and 1 give bytes 176
            // and 161, decoded as one character.
            int part1 = regionCode + 160;
            int part2 = positionCode + 160;
            byte[] regionCodeBytes = {(byte) part1, (byte) part2};
            words.Add(gb.GetString(regionCodeBytes));
        }

        return words;
    }
}

public static class StrUtil
{
    /// <summary>
    /// Uses Language.CHS. A call with only a key binds here rather than to the params overload.
    /// </summary>
    public static string GetText(string key)
    {
        return GetText(Language.CHS, key);
    }

    public static string GetText(string key, params object[] args)
    {
        // The looked-up text is the format string; with the lookup below, GetText("{0} left", 5)
        // gives "5 left".
        return string.Format(GetText(key), args);
    }

    public static string GetText(Language language, string key)
    {
        // A null or empty key, or the key "0", gives empty text.
        if (string.IsNullOrEmpty(key) || key == "0")
            return "";

        // The round trip leaves real newlines as they are and turns each literal backslash-n pair
        // into a newline, so a\nb written with a backslash becomes a, newline, b.
        key = key.Replace("\n", @"\n"); //配置表里的\n替换成\\n
        return key.Replace(@"\n", "\n"); //替换回来
    }

    public static string JoinList<T>(List<T> list, string separator = ",")
    {
        List<string> str_list = new List<string>();
        // Calls ToString on each item, so a null item throws; an empty list gives an empty string.
        list.ForEach(o => { str_list.Add(o.ToString()); });
        return string.Join(separator, str_list.ToArray());
    }

    /// <summary>
    /// 检查是否有非法字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool hasIllegalCharacter(string str)
    {
        // Nine characters are checked: / \ ( ) - _ * | and '. The first one found returns true,
        // and a null str throws.
        var illegalCharacters = new List<string>();
        
        illegalCharacters.Add("/");
        illegalCharacters.Add("\\");
        illegalCharacters.Add("(");
        illegalCharacters.Add(")");
        illegalCharacters.Add("-");
        illegalCharacters.Add("_");
        illegalCharacters.Add("*");
        illegalCharacters.Add("|");
        illegalCharacters.Add("'");

        foreach (var illegalCharacter in illegalCharacters)
        {
            if (str.IndexOf(illegalCharacter) != -1)
            {
                return true;
            }
        }

        return false;
    }
}
