/*
 * Holds the program's settings, such as service addresses, the version and push-stream values, in
 * one shared object that other parts get through MEF imports. The constructor copies the
 * appSettings section from the config file into a public, writable collection. Every property
 * reads that collection afresh on each call, so a value written into appSettings after
 * construction is seen by the next read. A key that is missing gives null.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.ComponentModel.Composition;

namespace FenneNex
{
    /// <summary>
    /// Exported so MEF can hand the same instance to each class that imports AppConfig, which lets
    /// them all share one settings collection.
    /// </summary>
    [Export]
    public class AppConfig
    {
        /// <summary>
        /// Public and mutable, so any holder can add or overwrite entries. Reading a key that was
        /// added more than once returns its values joined by commas, as NameValueCollection does.
        /// </summary>
        public NameValueCollection appSettings;

        /// <summary>
        /// The constructor is private, so the instance comes from MEF and not from a new AppConfig
        /// call.
        /// </summary>
        private AppConfig()
        {
            // Keeps a writable copy of the appSettings collection, which itself is read-only, so
            // LoginService.initConfig can fill in the server addresses.
            appSettings = new NameValueCollection(ConfigurationManager.AppSettings);
        }

        public string HomeUrl
        {
            get
            {
                // Looked up by key on each call, with no caching and no default value.
                return appSettings["HomeUrl"];
            }
        }

        public string Env
        {
            get
            {
                return appSettings["Env"];
            }
        }

        public string AuthUrl
        {
            get
            {
                return appSettings["AuthUrl"];
            }
        }

        public string OAuthUrl
        {
            get
            {
                return appSettings["OAuthUrl"];
            }
        }

        public string SyberioOAuthUrl
        {
            get
            {
                return appSettings["SyberioOAuthUrl"];
            }
        }

        public string UserInfoUrl
        {
            get
            {
                return appSettings["UserInfoUrl"];
            }
        }

        public string Version
        {
            get
            {
                return appSettings["Version"];
            }
        }

        public string UpdateVersionFileUrl
        {
            get
            {
                // Unlike the other keys, this one starts with a lowercase letter.
                return appSettings["updateVersionFileUrl"];
            }
        }

        public string DefaultDownloadDir
        {
            get
            {
                return appSettings["DefaultDownloadDir"];
            }
        }

        public string ZBKCIUrl
        {
            get
            {
                return appSettings["ZBKCIUrl"];
            }
        }

        public string YvyUrl
        {
            get
            {
                return appSettings["YvyUrl"];
            }
        }

        public string ZbxsUrl
        {
            get
            {
                return appSettings["ZbxsUrl"];
            }
        }
        
        public string ZBfwUrl
        {
            get
            {
                return appSettings["ZBfwUrl"];
            }
        }

        public string ZBfwRecordUrl
        {
            get
            {
                return appSettings["ZBfwRecordUrl"];
            }
        }

        public string ZjPushStreamBucket
        {
            get
            {
                return appSettings["ZjPushStreamBucket"];
            }
        }

        public string ZjPushStreamVHost
        {
            get
            {
                return appSettings["ZjPushStreamVHost"];
            }
        }

        public string ZjPushStreamKey
        {
            get
            {
                return appSettings["ZjPushStreamKey"];
            }
        }

        public string WXryglUrl
        {
            get
            {
                return appSettings["WXryglUrl"];
            }
        }
        public string OssUrl
        {
            get
            {
                return appSettings["OssUrl"];
            }
        }

        public string ZjysHyglUrl
        {
            get
            {
                return appSettings["ZjysHyglUrl"];
            }
        }

        public string ZjysMcuHost
        {
            get
            {
                return appSettings["ZjysMcuHost"];
            }
        }

        public string XlglUrl
        {
            get
            {
                return appSettings["XlglUrl"];
            }
        }

        public string DxyzmUrl
        {
            get
            {
                return appSettings["DxyzmUrl"];
            }
        }
    }
}
