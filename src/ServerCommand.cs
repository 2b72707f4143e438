/*
 * Describes one server request: the base URL it goes to, GET or POST, and the query text built
 * from a Command and the added arguments. send hands the request to HttpManager's queue.
 */
using System.Collections.Generic;
using UnityEngine;

public  class Command{

  	public string command()
    {
        return "";
    }
}

public class ServerCommand {

	public static string serverURL {
		get{
			return "";
		}
	}

	public static string gsListURL = "";
	public static string loginURL = "";

	public enum URLType
	{
		Version,
		Login,
		Game,
	}

	public enum SendType
	{
		Get,
		Post,
	}
		

	public string url
	{
		get
		{
			string temp = "";
			
			if (type == URLType.Game)
			{
				temp = gsListURL;
			}
			else if(type == URLType.Version)
			{
				temp = serverURL;
			}
			else if(type == URLType.Login)
			{
				temp = loginURL;
			}

			// An empty base URL is returned as it is; any other gets "?" so that HttpManager can
			// append param for GET.
			if (temp.Length == 0)
				return temp;
			return temp + "?";
		}
	}

	public bool needsEncryption
    {
		get { return type == URLType.Game; }
    }

	public string param
    {
        // A command text "x" with arguments a=1 and b=2 gives "service=x&a=1&b=2", in dictionary
        // order.
        get { return "service=" +command.command() +arguments.ToUrlVariables(); }
    }

	public ServerCommand(Command c, URLType urltype,SendType sType)
	{
		arguments = new Dictionary<string, string>();
		command = c;
		type = urltype;
		sendType = sType;
	}

    /// <summary>
    /// This overload always targets the Game URL.
    /// </summary>
    public static ServerCommand create(Command id, SendType sType)
    {
        return new ServerCommand(id, URLType.Game, sType);
    }

    public static ServerCommand create(Command id, URLType type = URLType.Game, SendType sType = SendType.Get)
    {
        return new ServerCommand(id, type, sType);
    }

    public readonly Dictionary<string, string> arguments;
	public Command command { get; private set;}

	URLType type;
	public SendType sendType ;

    public ServerCommand addPostValue<T>(string key, T value)
    {
        if (value == null) return this;
        if (value.ToString().Length == 0) return this;
        arguments.Add(key, WWW.EscapeURL(value == null ? "" : value.ToString()));
		return this;
	}

	public void send<T>(CommandCallback<T> callback) where T : class
	{
		HttpManager.Instance.send (this, callback);
	}
}

public class Server_Error_Code
{
    /// <summary>
    /// TimeOut and DataError are the codes HttpManager.Process passes itself, when the request
    /// fails or the reply cannot be parsed.
    /// </summary>
    public const int Ok = 0;
    public const int TimeOut = -1;
    public const int DataError = -2;
    public const int Close = 999999;
    public const int AnotherDevice = 999002;
    public const int NotEnoughDiamond = 16000;
    public const int NotEnoughGold = 16001;
    public const int NotEnoughAp = 16002;
    public const int BattleVerifyFailure = 30000;
    public const int BattleVerifyError = 30001;
}
