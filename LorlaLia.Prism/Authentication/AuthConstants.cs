/*
 * Static OAuth endpoints, scopes, client ids and redirect addresses for Google and Facebook
 * sign-in, chosen per platform from the iOS and Android pairs. Google asks only for the email
 * scope and reads the profile from its userinfo endpoint into GoogleUser. Facebook asks for email
 * and uses its login success page both as the token address and as the redirect.
 */
namespace LorlaLia.Prism.Authentication
{
    /// <summary>
    /// OAuth settings of the Google and Facebook sign-in. The client ids are placeholders for the
    /// app's own registrations.
    /// </summary>
    public static class AuthConstants
    {
        public const string AppName = "LorlaLia";

        // Google
        public const string GoogleScope = "https://www.googleapis.com/auth/userinfo.email";
        public const string GoogleAuthorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        public const string GoogleAccessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";
        public const string GoogleUserInfoUrl = "https://www.googleapis.com/oauth2/v2/userinfo";
        public const string GoogleiOSClientId = "YOUR_GOOGLE_IOS_CLIENT_ID";
        public const string GoogleAndroidClientId = "YOUR_GOOGLE_ANDROID_CLIENT_ID";
        /// <summary>
        /// iOS and Android share the same custom-scheme redirect, so one scheme handles the return
        /// on both platforms.
        /// </summary>
        public const string GoogleiOSRedirectUrl = "com.lorlalia.app:/oauth2redirect";
        public const string GoogleAndroidRedirectUrl = "com.lorlalia.app:/oauth2redirect";

        // Facebook
        public const string FacebookScope = "email";
        public const string FacebookAuthorizeUrl = "https://www.facebook.com/dialog/oauth/";
        public const string FacebookAccessTokenUrl = "https://www.facebook.com/connect/login_success.html";
        public const string FacebookiOSClientId = "YOUR_FACEBOOK_APP_ID";
        public const string FacebookAndroidClientId = "YOUR_FACEBOOK_APP_ID";
        public const string FacebookiOSRedirectUrl = "https://www.facebook.com/connect/login_success.html";
        public const string FacebookAndroidRedirectUrl = "https://www.facebook.com/connect/login_success.html";
    }
}
