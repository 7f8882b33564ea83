/*
 * Runs the account and game-server login flow. InitStart resets client state, shows the login
 * screen and fetches the index, retrying until it arrives, to learn the latest version and the
 * default server. The password, forced-puid and platform logins report to doLoginResult, which
 * stores the passport info in LoginModel; that method and the AnySDK handler then call
 * requestLogin. requestLogin points Config.HTTPROOT at the selected server and posts device and
 * passport fields to the game server's Index.main action, passing success data to LoginController.
 * The loading view is closed once a request succeeds or its error is shown.
 */
using UnityEngine;
using System;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Model.Upgrade;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Platform;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.Controller.Spp {
    /// <summary>
    /// Reached through Instance, which returns the single static instance created when the type is
    /// first used.
    /// </summary>
    class SppController  {
        public static SppController Instance {
            get {
                return mInstance;
            }
        }
        /// <summary>
        /// 重启游戏，本对象为全局对象
        /// </summary>
        public void InitStart (bool clearCache = true, bool IsChangeServer = false) {
            if (clearCache) UserCacheUtil.clearUserCache();
            // This also stops the delayRemove coroutines that TopMsgController starts on M6Main,
            // so pending tips are left for the TopMsg Clear below to destroy.
            M6Main.Instance.StopAllCoroutines(); 
            // Requests in flight stop too and never close their loading entries.
            LoadingViewController.Instance.clear();

            ChatManager.Instance.Disconnect();
            CombatUIController.Instance.Clear();
            Singleton<LeaderboardModel>.Instance.ClearModel();
            Singleton<SocietyManorModel>.Instance.SetVONull(true);
            FilterController.Instance.NeedCheckVersion = false;
            UpgradeModel.Instance.clean();
            Singleton<SenceCopyModel>.Instance.Clear();
            UISystem.Instance.Clear();
            DialogSystem.Instance.Clear();
            HUDController.Instance.Clear();
            LoginController.Instance.Show();
            Singleton<TopMsgController>.Instance.Clear();
            NewHandsController.Instance.Clear();

            // The user model is only cleared when it actually holds user info.
            if (Singleton<UserModel>.Instance.HasUserInfo) {
                Singleton<UserModel>.Instance.Clear();
            }

            loadIndex();

        }

        public void LoginOut() {
            InitStart(false);
        }

        /// <summary>
        /// 使用账号密码登陆
        /// </summary>
        public void LoginPwd (int serverId, string name, string pwd) {
            mSppModel.login(serverId, name, pwd, doLoginResult);
        }

        /// <summary>
        /// 使用puid 强制登陆
        /// </summary>
        public void LoginForce (string puid) {
            mSppModel.LoginForce(puid, doLoginResult);
        }

        /// <summary>
        /// 登陆平台
        /// </summary>
        public void LoginPlat () {
            mSppModel.loginPlat(doLoginResult);
        }

        /// <summary>
        /// AnySDK登陆平台
        /// </summary>
        public void LoginPlatAnySDK() {
            // This path does not set LoginModel.Puinfo, so requestLogin uses whatever passport
            // info LoginModel already holds.
            mSppModel.LoginAnySdkStat(res => {
                if (res.isError()) {
                    LoadingViewController.Instance.close();
                    Singleton<TopMsgController>.Instance.showMsg(res.msg, new Vector3(0f, -140f, 0f));
                } else {
                    MLogger.Log("SppController, 登录成功！准备登录游戏服！");
                    requestLogin();
                }
            });
        }

        /// <summary>
        /// 处理登录结果
        /// </summary>
        public void doLoginResult (SppResponse result) {
            if (result.isError()) {
                LoadingViewController.Instance.close();
                Singleton<TopMsgController>.Instance.showMsg(result.msg, new Vector3(0f, -140f, 0f));
            } else {
                MLogger.Log("SppController, 登录成功！准备登录游戏服！");
                MLogger.Log("SppController, result: " + result);
                SppPuinfo puinfo = result.get<SppPuinfo>();
                MLogger.Log("SppController, login: " + puinfo.toJsonString);
                LoginModel.Instance.Puinfo = puinfo;
                requestLogin();
            }           
        }

        /// <summary>
        /// Requires LoginModel to already hold Puinfo and a CurrentServer. The selected server's
        /// URL is written to Config.HTTPROOT before the Index.main request is sent.
        /// </summary>
        public void requestLogin () {
            MLogger.Log("登录游戏服启动之初！");
            FilterController.Instance.Initialize();

            SppPuinfo puinfo = LoginModel.Instance.Puinfo;
            
            Framework.Config.Config.HTTPROOT = mLoginModel.CurrentServer.serverUrl;
            
            // PlayBGM without resetToBegin does nothing if the main theme is already the current
            // clip, so a repeated login does not restart it.
            AudioClip bgm = Resources.Load("Sounds/BGM/main") as AudioClip;//载入登陆背景音乐
            AudioSystem.Instance.PlayBGM(bgm);

            WWWForm form = new WWWForm();
            mSppModel.setDeviceInfo(form);
            puinfo.addToForm(form);
            // platUid is added explicitly, alongside the fields that addToForm writes.
            form.AddField("platUid", LoginModel.Instance.Puinfo.platUid);
            form.AddField("plat", MpassportController.Instance().PlatFormNameStr);


            MLogger.Log("登陆游戏服");
            HTTP.JsonAct("?act=Index.main", form, delegate(GameResponse ret) {
                LoadingViewController.Instance.close();
                // The loading view is closed before branching, so it goes away on both success and
                // error.
                if (ret.IsError) {
                    Singleton<TopMsgController>.Instance.showMsg(ret.msg);
                } else {               
                    MLogger.Log("登陆游戏服登录成功");
                    LoginController.Instance.loginSucess(ret.data);
                }
            }, true, false);
        }

        /// <summary>
        /// 重公告加载Index
        /// </summary>
        void loadIndex () {
            LoadingViewController.Instance.Show();
            mSppModel.getIndex(doIndex);
        }


        /// <summary>
        /// Counts consecutive failed index requests. It is reset on success and after every third
        /// failure.
        /// </summary>
        int mRetryTimes;
        /// <summary>
        /// Example: the first and second failures push the count to 1 and 2 and retry at once. The
        /// third pushes it to 3, which is above 2, so the count resets, the loading view closes,
        /// the error is shown and another attempt starts after 2 seconds. Retries therefore
        /// continue in cycles of three until a request succeeds.
        /// </summary>
        private void doIndex (SppResponse result) {
            if (result.isError()) {
                mRetryTimes ++;
                if (mRetryTimes > 2) {
                    mRetryTimes = 0;
                    LoadingViewController.Instance.close();
                    Singleton<TopMsgController>.Instance.showMsg(result.msg);
                    M6Main.Instance.DelayExecute(2.0f, delegate {
                        mSppModel.getIndex(doIndex);
                    });
                } else {
                    mSppModel.getIndex(doIndex);
                }
            }else{
                mRetryTimes = 0;
                // The version string is read from the raw data before the payload is deserialized
                // into SppIndex.
                UpgradeModel.Instance.lastVersion = result.data["version"].GetType<string>();
                SppIndex sppIndex = result.get<SppIndex>();
                LoginModel.Instance.setDefaultServer(sppIndex);              
                LoadingViewController.Instance.close();
            }
        }
    
    
        /// <summary>
        /// Both model singletons are captured once, when this controller is constructed.
        /// </summary>
        readonly LoginModel mLoginModel = LoginModel.Instance;
        readonly SppModel mSppModel = SppModel.Instance;
        private static readonly SppController mInstance = new SppController();
        public SppController() { }
    }
}
