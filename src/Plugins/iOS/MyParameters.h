// The keys of the iOS plug-in, written by EasySDK.SSWSdkConfig.
NSString *umengAppKey = @"YOUR_UMENG_APPKEY";
NSString *weixinAppId = @"YOUR_WEIXIN_APPID";
NSString *weixinAppSecret = @"YOUR_WEIXIN_APPSECRET";
NSString *qqAppId = @"YOUR_QQ_APPID";
NSString *qqAppSecret = @"YOUR_QQ_APPSECRET";
NSString *shareTitle = @"分享标题";
NSString *shareUrl = @"http://www.game-site.example";
NSString *adsMogokey = @"YOUR_ADSMOGO_KEY";
