/*
 * Base MonoBehaviour for UI views: it ties a view's lifetime to its GameObject, binds the view to
 * a controller, and builds it from a prefab declared with RequirePrefabAttribute. Create either
 * instantiates the prefab from Resources at once or loads it through BaseResourceManager. In both
 * cases a CreateViewRequest coroutine on M6Main runs the view's LoadContent iterator and reports
 * Progress and Error. Start calls OnStart, marks the view started, calls OnShow and binds the
 * controller one frame later. Dispose and OnDestroy call each other, and flags make teardown run
 * once and skip it during application quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galletor.Hunter.Framework.Manager;
using Debug = UnityEngine.Debug;

namespace Galletor.Hunter.Framework
{
    using UnityEngine;

    /// <summary>
    /// 描述一个包含unity界面的类
    /// </summary>
    public class MonoView : MonoBehaviour,IDisposable ,IView
    {
        private GameObject mCachedGameObject;
        private Transform mCachedTransform;
        private IController mCurrentController;
        /// <summary>
        /// Set only in OnDestroy, so that Dispose does not destroy an object Unity is already
        /// destroying.
        /// </summary>
        private bool mIsDestoryed;
        private bool mIsShuttingDown = false;
        /// <summary>
        /// Stays false until Start runs, and gates both controller binding in the setter and OnShow
        /// in OnEnable.
        /// </summary>
        private bool mIsStarted = false;

        /// <summary>
        /// Raised only from OnEnable, so the first activation, which Start handles, does not raise
        /// it.
        /// </summary>
        public event Action Shown;

        public GameObject CachedGameObject
        {
            get
            {
                if (mCachedGameObject == null)
                {
                    mCachedGameObject = gameObject;
                }

                return this.mCachedGameObject;
            }
        }

        public Transform CachedTransform
        {
            get
            {
                if (mCachedTransform == null)
                {
                    mCachedTransform = transform;
                }

                return mCachedTransform;
            }
        }

        public bool IsVisible
        {
            get
            {
               // False when any parent is inactive, even if this object itself is active.
               return this.gameObject.activeInHierarchy;

            }
        }

        protected bool IsDisposing { get; set; }

        public void Dispose()
        {
            // IsDisposing guards against re-entry from OnDispose. Destroy takes effect later, and
            // the OnDestroy it triggers finds IsDisposed already set.
            if (IsDisposed || IsDisposing) return;
            IsDisposing = true;

            if (!mIsDestoryed) Destroy(gameObject);

            OnDispose();
            IsDisposed = true;
        }

        public virtual IController Controller
        {
            get
            {
                if (mCurrentController == null)
                {
                    // If no matching controller type exists, this stays null and the lookup runs
                    // again on every access.
                    mCurrentController = createDefaultController();
                }
                return mCurrentController;
            }
            set
            {
                if (mCurrentController == value)
                {
                    return;
                }
                if (mCurrentController != null)
                {
                    mCurrentController.Unbind(this);
                }
                mCurrentController = value;
                // Before Start has run, binding is left to Start so the view is bound only once. A
                // null controller leaves the view unbound.
                if (mIsStarted && mCurrentController != null)
                {
                    mCurrentController.Bind(this);
                }
            }
        }

        public bool IsDisposed { get; private set; }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public static CreateViewRequest<T> Create<T>() where T : MonoView
        {
            var viewType = typeof(T);
            // The attribute is read from T itself, not from its base classes.
            var requirement = (RequirePrefabAttribute)viewType.GetCustomAttributes(typeof(RequirePrefabAttribute), false).SingleOrDefault();
            if (requirement == null) throw new ArgumentException("RequirePrefabAttribute not defined.");
            // A bundled prefab is loaded inside the request's coroutine. Otherwise the prefab is
            // instantiated here, and the request starts with View already set.
            if (requirement.Bundled)
            {
                return new CreateViewRequest<T>(requirement.Path); 
            }
            else
            {
                var prefab = Resources.Load(requirement.Path);
                if (prefab == null) Debug.LogError("Can't load prefab at path " + requirement.Path + ".");
                var resource = (GameObject)Instantiate(prefab);

                var view = resource.GetComponent<T>();
                return new CreateViewRequest<T>(view);
            }
        }

        public class CreateViewRequest<T> where T : MonoView
        {
            public CreateViewRequest(T view)
            {
                View = view;
                M6Main.Instance.StartCoroutine(run(M6Main.Instance));
            }

            public CreateViewRequest(string path)
            {
                M6Main.Instance.StartCoroutine(loadAndRun(path));
            }

            private IEnumerator loadAndRun(string path)
            {
                GameObject ui = null;
                BaseResourceManager.Instance.LoadUI(path, result =>
                {
                    ui = result;
                });
                while (ui == null) yield return null;
                View = ui.GetComponent<T>();

                yield return M6Main.Instance.StartCoroutine(run(M6Main.Instance));
            }

            public string Error { get; private set; }

            public float Progress { get; private set; }

            /// <summary>
            /// Progress reaches 1 at the end of run. If LoadContent yields a float of 1 or more
            /// earlier, the request reports done while loading continues.
            /// </summary>
            public bool IsDone { get { return Progress >= 1 || Error != null; } }

            public T View { get; private set; }

            public override string ToString()
            {
                return string.Format("Loading {0} {1}% Error={2}", View, Progress * 100, Error);
            }

            private IEnumerator run(MonoBehaviour host)
            {
                // The root view stays hidden after loading, and showing it is left to the caller.
                View.Hide();

                // load widget
                var iterator = View.LoadContent();
                // Each instruction from LoadContent is handled by kind: null waits a frame, a
                // YieldInstruction is passed to Unity, a float sets Progress, a MonoView is loaded
                // as a nested view and waited on, and anything else is ignored. The extra wait
                // after every step makes each step take at least one frame.
                while (tryMoveNext(iterator))
                {
                    object instruction = iterator.Current;
                    if (instruction == null)
                    {
                        yield return null;
                    }
                    else if (instruction is YieldInstruction)
                    {
                        yield return instruction;
                    }
                    else if (instruction is float)
                    {
                        Progress = (float)instruction;

                        Debug.Log(this);
                    }
                    else
                    {
                        var subView = instruction as MonoView;
                        if (subView != null) yield return host.StartCoroutine(tryLoadView(host, subView));
                    }
                    yield return null;
                }

                Progress = 1;
                if (!string.IsNullOrEmpty(Error))
                {
                    Debug.LogWarning("[MonoView]Error->" + Error);
                }
            }

            /// <summary>
            /// Loads a nested view the way run does, except that floats are ignored and the nested
            /// view is shown at the end even if an error occurred.
            /// </summary>
            private IEnumerator tryLoadView(MonoBehaviour host, MonoView view)
            {
                view.Hide();
                var iterator = view.LoadContent();
                while (tryMoveNext(iterator))
                {
                    object instruction = iterator.Current;
                    if (instruction == null)
                    {
                        yield return null;
                    }
                    else if (instruction is YieldInstruction)
                    {
                        yield return instruction;
                    }
                    else
                    {
                        var subView = instruction as MonoView;
                        if (subView != null) yield return host.StartCoroutine(tryLoadView(host, subView));
                    }
                    yield return null;
                }

                // Error belongs to the whole request, so an error from any nesting level is logged
                // here.
                if (!string.IsNullOrEmpty(Error))
                {
                    Debug.LogWarning("[MonoView]Error->" + Error);
                }
                view.Show();
            }

            /// <summary>
            /// An exception thrown by the iterator ends that iteration and its message is stored in
            /// Error. A later exception overwrites the earlier message.
            /// </summary>
            private bool tryMoveNext(IEnumerator iterator)
            {
                try
                {
                    return iterator.MoveNext();
                }
                catch (Exception e)
                {
                    Error = e.Message;
                }
                return false ;
            }
        }

        protected virtual IEnumerator LoadContent()
        {
            // Yields nothing, so a view without its own content is only hidden and its request
            // finishes with Progress 1.
            yield break;
        }

        protected virtual void OnDispose()
        {
            // Unbinding is skipped while the application is quitting.
            if (mCurrentController != null && !mIsShuttingDown) mCurrentController.Unbind(this);
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void Awake()
        {
        }

        protected void OnApplicationQuit()
        {
            mIsShuttingDown = true;
        }

        protected virtual void OnDestroy()
        {
            // During quit the whole dispose path is skipped.
            if (mIsShuttingDown) return;
            mIsDestoryed = true;
            Dispose();
        }

        protected virtual void OnDisable()
        {
            OnHide();
        }

        protected virtual void OnEnable()
        {
            // Before Start has run, OnShow is left to Start so that it is not called twice.
            if (mIsStarted)
            {
                OnShow();
                if (Shown != null)
                    Shown();
            }
        }

        protected IEnumerator Start()
        {
            OnStart();
            mIsStarted = true;
            
            OnShow();

            // Binding waits one frame after OnShow, and the Controller getter may create the
            // default controller at this point.
            yield return null;

            if (this.Controller != null)
            {
                this.Controller.Bind(this);
            }
        }

        private IController createDefaultController()
        {
            var viewType = GetType();
            var controllerBaseType = typeof(ControllerBase<>);
            var generalControllerType = controllerBaseType.MakeGenericType(new Type[] { viewType });
            // Takes the first non-abstract type in this assembly that can be assigned to
            // ControllerBase of the view's type, in whatever order GetTypes lists them, and
            // creates it with its parameterless constructor. Returns null when no such type
            // exists.
            var controller = Assembly.GetExecutingAssembly().GetTypes()
                    .Where(type => generalControllerType.IsAssignableFrom(type) && !type.IsAbstract)
                    .Select(type => Activator.CreateInstance(type))
                    .FirstOrDefault();

            return (IController)controller;
        }
        //帧末执行
        protected IEnumerator InvokeLater(Action callback)
        {
            // Must be started as a coroutine. The callback runs once rendering of the current
            // frame has finished.
            yield return new WaitForEndOfFrame();
            callback();
        }
    }
}
