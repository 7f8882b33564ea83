/*
 * Starts the game and stays alive as a long-lived MonoBehaviour. Awake keeps a single instance
 * across scene loads, chooses the log sinks and builds the tagged Canvas layers. It then
 * initialises time, the texts, the passport URL and the SDK, and Start hands control to
 * SppController. Each frame it updates the registered IUpdatables. It also hosts coroutines for
 * delayed and next-frame actions and for other classes, and it locks input with a counter that
 * keeps the EventSystem disabled until every LockInput has been matched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Framework.Manager;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Util;

namespace Galletor.Hunter
{
    /// <summary>
    /// The game's start component and coroutine host. Awake builds the UI layers and starts the
    /// subsystems; Start opens the login screen.
    /// </summary>
    public class M6Main : MonoBehaviour
    {
        private static M6Main mInstance;

        public static M6Main Instance
        {
            get
            {
                // The scene is searched first and a new object is made only as a fallback.
                // AddComponent runs Awake at once, and Awake assigns mInstance before the return.
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<M6Main>();
                    if (mInstance == null) new GameObject("M6Main").AddComponent<M6Main>();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Updated in registration order; registering the same object twice keeps one entry.
        /// </summary>
        private readonly List<IUpdatable> mUpdatables = new List<IUpdatable>();
        /// <summary>
        /// The number of LockInput calls not yet matched by UnlockInput.
        /// </summary>
        private int mInputLocks;

        private void Awake()
        {
            // Any later copy destroys its own object, so the first instance and its coroutines
            // keep running.
            if (mInstance != null && mInstance != this)
            {
                Destroy(gameObject);
                return;
            }
            mInstance = this;
            DontDestroyOnLoad(gameObject);

            // Development builds log to both the console and UnityWindowLog, all other builds to
            // the console only.
            MLogger.Logs = UpgradeConfig.IsDevelopment
                ? new ILog[] { new UnityConsoleLog.ConsoleLog(), new UnityWindowLog() }
                : new ILog[] { new UnityConsoleLog.ConsoleLog() };

            // The layers are built before anything can call UILayer.Create or UISystem.Clear, both
            // of which find SceneLayer by tag.
            createLayers();
            new GameObject("UI3DCamera").AddComponent<UI3DCamera>();

            TimeManager.Instance.Initialize();
            loadTexts();
            UserCacheUtil.ValidatePPURL();
            MpassportController.Instance().InitSDK();
        }

        private void Start()
        {
            SppController.Instance.InitStart();
        }

        private void Update()
        {
            // Iterating a copy lets an Update register another updatable without breaking the
            // loop; the new one first runs on the next frame.
            foreach (var updatable in mUpdatables.ToArray())
                updatable.Update();
        }

        private void OnApplicationPause(bool pause)
        {
            // Only pausing is reported; resuming sends nothing.
            if (pause) MpassportController.Instance().SetGameStatus(GameStatusMode.ApplicationPause);
        }

        public void RegisterUpdatable(IUpdatable updatable)
        {
            if (!mUpdatables.Contains(updatable)) mUpdatables.Add(updatable);
        }

        public void DelayExecute(float seconds, Action action)
        {
            // Waits in scaled game time; the action is dropped if this object stops its coroutines
            // first.
            StartCoroutine(delayExecute(seconds, action));
        }

        public void ExecuteAtNextFrame(Action action)
        {
            StartCoroutine(executeAtNextFrame(action));
        }

        /// <summary>
        /// Blocks UI clicks until the matching UnlockInput.
        /// </summary>
        public void LockInput()
        {
            mInputLocks++;
            // Every call disables input, even when input is already locked.
            setInputEnabled(false);
        }

        public void UnlockInput()
        {
            // Extra unlocks stop at zero. For example, after two locks the first unlock leaves the
            // count at 1 with input still off, and the second re-enables it.
            if (mInputLocks > 0) mInputLocks--;
            if (mInputLocks == 0) setInputEnabled(true);
        }

        private EventSystem mLockedEventSystem;

        // A disabled EventSystem is no longer EventSystem.current, so the locked one is kept to enable it again.
        private void setInputEnabled(bool enabled)
        {
            if (!enabled && EventSystem.current != null) mLockedEventSystem = EventSystem.current;
            // With no EventSystem current, the one remembered earlier, if any, is switched
            // instead.
            if (mLockedEventSystem != null) mLockedEventSystem.enabled = enabled;
        }

        private static IEnumerator delayExecute(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private static IEnumerator executeAtNextFrame(Action action)
        {
            // A null yield resumes on the next frame.
            yield return null;
            action();
        }

        /// <summary>
        /// The Canvas and its layers, each tagged with its own name for FindWithTag.
        /// </summary>
        private static void createLayers()
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            // The canvas persists across scene loads like this object, and so do the layers and
            // any views under them.
            DontDestroyOnLoad(canvas);
            // Array order sets draw order: later siblings render on top, so NewHandLayer covers
            // TopMsgLayer, which covers the dialog, HUD and scene layers.
            foreach (var name in new[] { LayerTagNames.SceneLayer, LayerTagNames.HUDLayer, LayerTagNames.DialogLayer, LayerTagNames.TopMsgLayer, LayerTagNames.NewHandLayer })
            {
                var layer = new GameObject(name);
                var rect = layer.AddComponent<RectTransform>();
                rect.SetParent(canvas.transform, false);
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.sizeDelta = Vector2.zero;
                // Assigning an undefined tag throws, so each layer name must exist as a tag in the
                // project.
                layer.tag = name;
            }
        }

        /// <summary>
        /// Language texts ("I18N/{Lan}/Language", json {group:{key:text}}) and sensitive words
        /// ("I18N/{Lan}/Sensitive", "a|b|c").
        /// </summary>
        private static void loadTexts()
        {
            // The flags ask for a static, localized path.
            var language = Resources.Load<TextAsset>(BaseResourceManager.GetPath(false, true, "Language"));
            // A missing asset only logs an error, and startup carries on without those texts.
            if (language != null) LanguageSystem.Instance.parse(language.text);
            else MLogger.LogError("Language texts not found");

            var sensitive = Resources.Load<TextAsset>(BaseResourceManager.GetPath(false, true, "Sensitive"));
            if (sensitive != null) LanguageSystem.Instance.InitSensitive(sensitive.text);
            else MLogger.LogError("Sensitive words not found");
        }
    }
}
