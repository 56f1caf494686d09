// Stand-in for the Sign in with Apple plug-in (UnityEngine.SignInWithApple): a sign-in service that
// is not rebuilt. Login answers with the identity the setting SUDOKU_SIGNIN_IDENTITY gives
// ("userid,token,name"), else with the error of a cancelled sign-in.
using System;

namespace UnityEngine.SignInWithApple
{
    public enum UserCredentialState { Revoked = 0, Authorized = 1, NotFound = 2 }

    public enum UserDetectionStatus { LikelyReal = 2, Unknown = 1, Unsupported = 0 }

    public struct UserInfo
    {
        public string userId;
        public string email;
        public string displayName;
        public string idToken;
        public string error;
        public UserDetectionStatus userDetectionStatus;
    }

    public class SignInWithApple : MonoBehaviour
    {
        public struct CallbackArgs
        {
            public UserCredentialState credentialState;
            public UserInfo userInfo;
            public string error;
        }

        public delegate void Callback(CallbackArgs args);

        public void Login(Callback callback)
        {
            string identity = Environment.GetEnvironmentVariable("SUDOKU_SIGNIN_IDENTITY");
            CallbackArgs args = new CallbackArgs();
            if (string.IsNullOrEmpty(identity))
            {
                args.error = "The user canceled the authorization attempt.";
            }
            else
            {
                string[] parts = identity.Split(',');
                args.credentialState = UserCredentialState.Authorized;
                args.userInfo = new UserInfo
                {
                    userId = parts[0],
                    idToken = parts.Length > 1 ? parts[1] : parts[0],
                    displayName = parts.Length > 2 ? parts[2] : parts[0],
                    userDetectionStatus = UserDetectionStatus.LikelyReal
                };
            }
            callback(args);
        }
    }

    /// <summary>The plug-in's manager component that the login screen carries; it does nothing here.</summary>
    public class AuthManager : MonoBehaviour { }
}
