/*
 * Connects the game to native Android plugins for Umeng analytics, sharing, feedback and an SSW
 * service, and writes SDK keys into the Android manifest and an iOS header. EasySDK is a singleton
 * component that persists across scene loads. Start initialises analytics, resumes the session,
 * sets up sharing and starts the SSW service, while pause, quit and the static Call methods route
 * to static helper classes. Most helpers look up the current Unity activity and call a Java method
 * on it by name, but UmengController's session calls go to static UMGameAgent methods held in a
 * lazily built holder. SDKUtil rewrites the config files line by line.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class EasySDK : MonoBehaviour
{
	private static EasySDK instance;
	/// <summary>
	/// Returns the cached instance, or else finds one in the scene, or else creates a GameObject
	/// named EasySDK with a new component. AddComponent runs that component's Awake at once, which
	/// registers it and marks it DontDestroyOnLoad before the assignment here.
	/// </summary>
	public static EasySDK Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(EasySDK)) as EasySDK;
				if(instance == null)
				{
					instance = new GameObject("EasySDK").AddComponent<EasySDK>();
				}
			}
			return instance;
		}
	}
	void Awake()
	{
		Debug.Log( "awake+++++++EasySDK") ;
		// The first EasySDK to wake becomes the instance and survives scene loads. Any later one,
		// such as a copy in a reloaded scene, destroys its whole GameObject.
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if(instance != this )
		{
			Destroy(gameObject);
			return;
		}
	}

	//应用启动以及关闭
	void Start ()
	{
		//初始化友盟统计
		UmengController.InitUmeng(umengAppKey);
		
		//调用onResume
		UmengController.onResume(umengAppKey, UmengController.channel); 
		
		//初始化分享
		SocialSdkController.InitSocial(umengAppKey,shareTitle,shareContent,shareUrl,shareUseQQ,shareUseWeixin,shareUseWeibo);
		//初始化sswsdk
		SSWPlatform.InitSSWADS(sswAppId);
	}
	
	//调用OnApplication的playpause事件
	void OnApplicationPause () 
	{
		// isPause starts true, so the first call pauses the session and the next one resumes it,
		// alternating from then on. The flag flips after every call, whichever branch ran.
		if(isPause)
		{
			UmengController.onPause();
		}
		else
		{
			UmengController.onResume(umengAppKey, UmengController.channel); 
		}
		isPause = !isPause;
	}
    void OnApplicationQuit()
    {   	
		UmengController.onKillProcess();
    }
	
	//分享
	private void UmengShare(string shareContent)
	{
		SocialSdkController.OpenShare(shareContent);
	}
	private void UmengShare(string shareContent,string shareTitle)
	{
		SocialSdkController.OpenShare(shareContent,shareTitle);
	}
	
	//调用友盟建议反馈
	private void UmengFeedBack()
	{
		UmengController.UmengFeedBack();
	}	
	private void ExitSSW()
	{
		SSWPlatform.ExitSSWADS();		
	}	
	
	//分享
	public static void CallShare(string shareContent)
	{
		// Precondition: an EasySDK must already have run Awake, because these static wrappers read
		// the instance field directly rather than the Instance property.
		instance.UmengShare(shareContent);
	}
	//分享
	public static void CallShare(string shareContent,string shareTitle)
	{
		instance.UmengShare(shareContent,shareTitle);
	}	
	
	//建议反馈
	public static void CallFeedBack()
	{
		instance.UmengFeedBack();
	}
	
	public static void CallInitAds(int adsPoint)
	{
	}
	public static void CallShowAds()
	{
	}
	public static void CallHideAds()
	{
	}
	public static void CallPurchases(string productID)
	{
	}
	//退出
	public static void CallExit()
	{
		// Exit is handed to exitSSW on the Android activity. No Unity quit call is made here.
		instance.ExitSSW();		
	}
	

#region 配置参数

	/// <summary>
	/// SDKUtil.AndriodConfig encodes this as PNG into the Android drawable folder. When it is null,
	/// that step is skipped and an error is logged.
	/// </summary>
	public Texture2D shareimg; //分享图片，需先设置成readable
	
	/// <summary>
	/// Read at runtime for Umeng init and session resume, and also written into both the manifest
	/// and the iOS header.
	/// </summary>
	public string umengAppKey = "YOUR_UMENG_APPKEY" ;
	
	public bool shareUseQQ = true;
	public bool shareUseWeixin = true;
	public bool shareUseWeibo = true;
	
	/// <summary>
	/// The WeChat and QQ ids and secrets are read only by SSWSdkConfig, which writes them into the
	/// platform config files.
	/// </summary>
	public string weixinAppId = "YOUR_WEIXIN_APPID"; 
	public string weixinAppSecret ="YOUR_WEIXIN_APPSECRET";
	
	public string qqAppId = "YOUR_QQ_APPID";
	public string qqAppSecret = "YOUR_QQ_APPSECRET";
	
	public string shareTitle = "分享标题"; 
	/// <summary>
	/// Passed to InitSocial in Start. The parameters named shareContent in the share methods are
	/// separate values.
	/// </summary>
	private string shareContent = "分享内容";
	public string shareUrl = "http://www.game-site.example";
	
	private string adsMogoKey = "YOUR_ADSMOGO_KEY";
	
	//由于OnApplicationPause始终执行两次，因此，设定一个状态值
	private bool isPause = true;
	
    public string sswAppId = string.Empty;
	public string sswAppkey = string.Empty;
	
	
	#endregion
	
	#region IOS Or Android CallBack
	
	#region IOS Call
	/// <summary>
	/// Bound through __Internal to the statically linked app binary, so each EntryPoint must
	/// exactly match an exported native symbol.
	/// </summary>
	[DllImport ("__Internal", EntryPoint="_umengShare")]
	public static extern void _umengShare(string shareContent);
	
	[DllImport ("__Internal", EntryPoint="_umengFeedBack")]
	public static extern void _umengFeedBack();
	
	[DllImport ("__Internal", EntryPoint="_initAds")]
	public static extern void _initAds(int adsPoint);
	
	[DllImport ("__Internal", EntryPoint="_showAds")]
	public static extern void _showAds();
	
	[DllImport ("__Internal", EntryPoint="_hideAds")]
	public static extern void _hideAds();
	
	[DllImport ("__Internal", EntryPoint="_purchases")]
	public static extern void _purchases(string productID);
	
	#endregion
	/// <summary>
	/// Writes the component's values into both platform config files. Both files must already
	/// exist, because each one is read before it is overwritten.
	/// </summary>
	public void SSWSdkConfig(string orientationStr)
	{
		SDKUtil.AndriodConfig(shareimg,umengAppKey,weixinAppId,weixinAppSecret,qqAppId,qqAppSecret,orientationStr);
		SDKUtil.IOSConfig(umengAppKey,weixinAppId,weixinAppSecret,qqAppId,qqAppSecret,shareTitle,shareUrl,adsMogoKey);
	}
	
	#region Android Call
	public void ShareCallBack ()
	{
		Debug.Log("UnityShareCallBack");
	}
	
	public void ShareCallBackFailed ()
	{		
		Debug.Log("UnityShareCallBackFailed");
	}
	
	/// <summary>
	/// PaySuccess and PayFailed only log the product id after a dash.
	/// </summary>
	public void PaySuccess(string productID)
	{
		Debug.Log("PaySuccess-"+productID);
	}
	
	public void PayFailed(string productID)
	{
		Debug.Log("PayFailed-"+productID);
	}
	
	#endregion
	#endregion
		
}
//自动化配置组件
// Easy SDK AutoConfiguration component
public class SDKUtil
{
    public SDKUtil ()
    {
    }
    
    /// <summary>
    /// Rewrites AndroidManifest.xml under the project's Plugins/Android folder in place. If a
    /// texture is given, it then writes that texture as shareimg.jpg into res/drawable-ldpi.
    /// </summary>
    public static void AndriodConfig(Texture2D shareimg,string umengAppKey, string weixinAppId, string weixinAppSecret, string qqAppId, string qqAppSecret,string orientationStr)
    {
        string androidManifestPath = Application.dataPath + "/Plugins/Android/AndroidManifest.xml";
        string manifestStr = readAndriodFile (androidManifestPath, umengAppKey, weixinAppId, weixinAppSecret, qqAppId, qqAppSecret,orientationStr);
		saveFile (androidManifestPath, manifestStr);
        
		// The manifest has already been saved at this point. A null texture skips only the image
		// and logs an error, and EncodeToPNG needs a readable texture.
		if(shareimg != null)
		{
			//保存图片到本地
			string imgPath =Application.dataPath + "/Plugins/Android/res/drawable-ldpi/shareimg.jpg";
			// FileMode.Create replaces any existing file, and the using block disposes the writer
			// even if encoding or writing throws.
			using(BinaryWriter bw=new BinaryWriter(new FileStream(imgPath,FileMode.Create)))
			{
				bw.Write(shareimg.EncodeToPNG());
				bw.Flush();
				bw.Close();
			}
		
			Debug.Log("commit succuss");
		}
		else
		{
			Debug.LogError("请先把要分享的图片设置成readable，然后拖到EasySDK的shareimg");	
		}
    }

    public static void IOSConfig(string umengAppKey, string weixinAppId, string weixinAppSecret, string qqAppId, string qqAppSecret,string shareTitle,string shareUrl,string adsMogoKey)
    {
        string iosMyParametersPath = Application.dataPath + "/Plugins/iOS/MyParameters.h";
        string infoPlist = readIOSFile (iosMyParametersPath, umengAppKey, weixinAppId, weixinAppSecret, qqAppId, qqAppSecret,shareTitle,shareUrl,adsMogoKey);
        saveFile (iosMyParametersPath, infoPlist);
    }

    /// <summary>
    /// Reads the manifest line by line and replaces each whole line that mentions both meta-data
    /// and a known key with a newly built element, which drops the original indentation. All other
    /// lines are kept, and every line, including the last, is written back followed by a newline.
    /// </summary>
    public static string readAndriodFile (string path, string umengAppKey, string weixinAppId, string weixinAppSecret, string qqAppId, string qqAppSecret,string orientationStr)
    {
        StreamReader stream = File.OpenText (path);
        string str = string.Empty;
        string line;
        while ((line = stream.ReadLine ()) != null) {
			
			if (line.Contains("UMENG_APPKEY") && line.Contains("meta-data")) {
				line = "<meta-data android:name=\"UMENG_APPKEY\" android:value=\"" + umengAppKey + "\"/>";
			}
			
            if (line.Contains ("weixinAppID") && line.Contains ("meta-data")) {
                line = "<meta-data android:name=\"weixinAppID\" android:value=\"" + weixinAppId + "\"/>";
            }

            if (line.Contains ("weixinAppSecret") && line.Contains ("meta-data")) {
                line = "<meta-data android:name=\"weixinAppSecret\" android:value=\"" + weixinAppSecret + "\"/>";
            }

            // QQ values are substituted only when they are non-null. The other keys are written
            // even when null, and string concatenation turns null into an empty value.
            if (line.Contains ("qqAppID") && line.Contains ("meta-data") && qqAppId != null) {
                line = "<meta-data android:name=\"qqAppID\" android:value=\"" + qqAppId + "\"/>";
            }

            if (line.Contains ("qqAppSecret") && line.Contains ("meta-data") && qqAppSecret != null) {
                line = "<meta-data android:name=\"qqAppSecret\" android:value=\"" + qqAppSecret + "\"/>";
            }
            
			//设置屏幕方向
			if(line.Contains("android:screenOrientation"))
			{
				// Example: LandscapeLeft or AutoRotation becomes landscape, and Portrait or
				// PortraitUpsideDown becomes portrait. Any other value is written as given. The
				// whole line becomes just the attribute, so anything else on that line is lost.
				if(orientationStr.Contains("Landscape") || orientationStr.Contains("AutoRotation"))
				{
					orientationStr = "landscape";		
				}
				if(orientationStr.Contains("Portrait"))
				{
					orientationStr = "portrait";
				}
				line = "android:screenOrientation=\"" + orientationStr +"\"";
				
			}
            str = str + line + "\n";
        }
        stream.Close ();
        stream.Dispose ();
        return str;
    }

    /// <summary>
    /// Same line-by-line rewrite for the iOS header. A line containing the case-sensitive pointer
    /// name, such as *umengAppKey or *adsMogokey, becomes a full NSString declaration. This happens
    /// only when the new value is neither null nor empty, so blank fields leave the existing line
    /// unchanged.
    /// </summary>
    public static string readIOSFile (string path, string umengAppKey, string weixinAppId, string weixinAppSecret, string qqAppId, string qqAppSecret,string shareTitle,string shareUrl,string adsMogoKey)
    {
        string str = string.Empty;
        StreamReader stream = File.OpenText (path);
        string line;
        while ((line = stream.ReadLine ()) != null) {
            if (line.Contains ("*umengAppKey") && umengAppKey != null && umengAppKey != string.Empty) {
                line = "NSString *umengAppKey = @\"" + umengAppKey + "\";";
            }

            if (line.Contains ("*weixinAppId") && weixinAppId != null && weixinAppId != string.Empty) {
                line = "NSString *weixinAppId = @\"" + weixinAppId + "\";";
            }

            if (line.Contains ("*weixinAppSecret") && weixinAppSecret != null && weixinAppSecret != string.Empty) {
                line = "NSString *weixinAppSecret = @\"" + weixinAppSecret + "\";";
            }

            if (line.Contains ("*qqAppId") && qqAppId != null && qqAppId != string.Empty) {
                line = "NSString *qqAppId = @\"" + qqAppId + "\";";
            }

            if (line.Contains ("*qqAppSecret") && qqAppSecret != null && qqAppSecret != string.Empty) {
                line = "NSString *qqAppSecret = @\"" + qqAppSecret + "\";";
            }
			
			if(line.Contains("*shareTitle") && shareTitle != null && shareTitle != string.Empty)
			{
				line = "NSString *shareTitle = @\"" + shareTitle + "\";";
			}
			
			if(line.Contains("*shareUrl") && shareUrl != null && shareUrl != string.Empty)
			{
				line = "NSString *shareUrl = @\"" + shareUrl + "\";";
			}
			
			if (line.Contains ("*adsMogokey") && adsMogoKey != null && adsMogoKey != string.Empty) {
                line = "NSString *adsMogokey = @\"" + adsMogoKey + "\";";
            }
			
            str = str + line + "\n";
        }

        stream.Close ();
        stream.Dispose ();
        return str;
    }
    /// <summary>
    /// FileMode.Create creates the file or truncates an existing one, and StreamWriter writes with
    /// its default UTF-8 encoding.
    /// </summary>
    public static void saveFile (string path, string text)
    {
        StreamWriter stream = new StreamWriter (new FileStream (path, FileMode.Create, FileAccess.Write));
        stream.Write (text);
        stream.Flush ();
        stream.Close ();
    }
	
}
/// <summary>
/// Each call creates a fresh UnityPlayer class handle, reads currentActivity and invokes a named
/// Java method on it. This works only on an Android player whose activity defines those methods.
/// </summary>
public class SSWPlatform
{
	public SSWPlatform()
	{		
	}
	
    public static void InitSSW(string appid, string secret)
    {      
		AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("SSWInit", appid, secret);  
	}

	public static void InitSSWADS(string appid)
	{
        AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("initSSWAD", appid, "游戏大厅");		
	}
	
	public static void ExitSSWADS()
	{
        AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("exitSSW");		
	}

    public static void ReportScore(string score)
    {       
		AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("SSWUpdateScore", score);       
    }

    public static void ShowRank()
    {        
		AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("SSWShowRank");           
    }

    /// <summary>
    /// The overloads call Java SSWShowRank with zero, one or two arguments, so the activity needs
    /// each matching signature.
    /// </summary>
    public static void ShowRank(bool order)
    {        
		AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("SSWShowRank",order);           
    }
	
    public static void ShowRank(bool order,string mode)
    {        
		AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("SSWShowRank",order,mode);           
    }
}
//友盟分享
public class SocialSdkController {

    public SocialSdkController()
    {
		
    }
	
	//分享以及建议反馈
	
	public static void InitSocial(string umengAppKey ,string title,string content,string url,bool useQQ,bool useWeixin,bool useWeibo)
	{
		// The object array is passed as the params list, so Java receives the key, title, content
		// and url, followed by the three platform flags as booleans.
		object []Parameters={umengAppKey,title,content,url,useQQ,useWeixin,useWeibo};
		AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("initShare",Parameters);	
	}
	
	public static void OpenShare (string shareContent 	,string shareTitle)
	{			
		Debug.Log (shareTitle);
		AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("openShare",shareContent,shareTitle);
	}
	
	public static void OpenShare (string shareContent 	){
		
		OpenShare(shareContent,string.Empty);
	}
}
//友盟SDK
public class UmengController
{
	/// <summary>
	/// channel stays null until InitUmeng sets it, which is why Start calls InitUmeng before the
	/// onResume that passes channel.
	/// </summary>
	public static string channel = null;
	/// <summary>
	/// The first read of Agent runs SingletonHolder's static constructor. The code then initialises
	/// UMGameAgent with the activity context and starts a level named Game.
	/// </summary>
	public static void InitUmeng(string appkey)
	{
		channel = "360"; 
		UMGameAgentInit();
		Agent.CallStatic ("startLevel", "Game");
	}
	
	public static void UmengFeedBack()
	{		
		AndroidJavaClass jc =new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");    
		jo.Call("ShowFeedback");
	}
	
    /// <summary>
    /// Creating the UMGameAgent class handle, running the analytics tool's Init and reading the
    /// current activity are all deferred until Agent or Context is first read. The static
    /// constructor runs once, and the CLR serialises that run.
    /// </summary>
    static class SingletonHolder
    {
        public static AndroidJavaClass instance_mobclick;
		public static AndroidJavaObject instance_context;
        static SingletonHolder()
        {
            instance_mobclick = new AndroidJavaClass("com.umeng.analytics.game.UMGameAgent");
            UMGameAnalyticsLibForAndroid.UMGameAnalyticsTool.Init(instance_mobclick);
            using(var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                instance_context = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
    }
    protected static AndroidJavaClass Agent
    {
        get { return SingletonHolder.instance_mobclick; }
    }
	
	protected static AndroidJavaObject Context
    {
        get { return SingletonHolder.instance_context; }
    }
	
	public static void UMGameAgentInit()
    {
        Agent.CallStatic("init", Context);
    }
	
    //启动统计
	public static void onResume()
    {
        Agent.CallStatic("onResume", Context);
    }
    public static void onResume(string appkey,string channelId)
    {
        Agent.CallStatic("onResume", Context, appkey, channelId);
    }

    //暂停统计
    public static void onPause()
    {
        Agent.CallStatic("onPause", Context);
    }

    //退出SDK
    public static void onKillProcess()
    {
        Agent.CallStatic("onKillProcess", Context);
    }
}
