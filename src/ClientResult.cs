/// <summary>
/// Plain classes that mirror the server's JSON replies. Result&lt;T&gt; is the envelope with the
/// error fields and the gzip flag, and ResultString and ResultSingle&lt;T&gt; read its result
/// field.
/// </summary>
public class ResponceBase  {
}

public class ResultCrypt  {
	public int gzip=0, encrypt=0;
}

public class ResultString  {
	public string result="";
}

public class ResultSingle<T> where T:class{
	public T result;
}

class Result<T> where T : class
{
	public int errtype=1;
	public int errcode,gzip;
	public  string errmsg="";
	public string param = "0";

}

static class DictionaryUrlExtension
{
	/// <summary>
	/// Each pair becomes "&amp;key=value" in dictionary order, and an empty dictionary gives "".
	/// </summary>
	public static string ToUrlVariables(this System.Collections.Generic.Dictionary<string, string> dict)
	{
		string outputs = "";
		foreach(System.Collections.Generic.KeyValuePair<string, string> kv in dict)
			outputs = outputs + "&" + kv.Key + "=" + kv.Value;
		return outputs;
	}
}
