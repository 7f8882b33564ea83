/*
 * Runs the character creation screen. Awake finds the scene's UI3DCamera and loads the sex and
 * create button sprites. Hiding the view hides the role and destroys the artifact that the camera
 * holds for this view. Update fills a fake "entered the game" ticker with random names and keeps
 * the last five lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.CommonWarn;
using Galletor.Hunter.Data.World;
using Alberen;
using Galletor.Hunter.Framework.Language;

using Galletor.Hunter.Manager;
using Galletor.Hunter.Util.Disguise;

using Galletor.Hunter.Controller.CombatUI;

using Galletor.Hunter.Controller;

namespace Galletor.Hunter.View.Login
{
    [RequirePrefab("GUI/Login/CreateNickView")]
    public class CreateNickView : SceneBase
    {
        public Button sex_male;
        public Button sex_female;
        public Button sex_barbarian;
        public InputField input_name;
        public Button RandomBtn;
        public Button btn_create;
        public UI3DCamera _ui3dCamera;
        public Text AddText;
        private Queue<string> addTexts = new Queue<string>();
        protected override void Awake()
        {
            base.Awake();
            _ui3dCamera = GameObject.FindObjectOfType<UI3DCamera>();
            string url = ResourceManager.GetPath(false, true, "Login/zi-chuangjian");
            CachedTransform.Find("Bottom/Create/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);

            url = ResourceManager.GetPath(false, true, "Login/sex_female");
            CachedTransform.Find("Bottom/Sex/female/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);

            url = ResourceManager.GetPath(false, true, "Login/sex_male");
            CachedTransform.Find("Bottom/Sex/male/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);

            url = ResourceManager.GetPath(false, true, "Login/sex_barbarian");
            CachedTransform.Find("Bottom/Sex/barbarian/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
        }

        //################################override method
        protected override void OnHide()
        {
            base.OnHide();
            HideRole();
        }

        public void HideRole()
        {
            // Unity's bool conversion treats both a missing camera and a destroyed one as false,
            // so both cases are skipped.
            if (_ui3dCamera)
            {
                _ui3dCamera.HideRole(this);
                _ui3dCamera.DestoryArtifact(this);
            }
        }

        /// <summary>
        /// Counts down once per frame, so the first ticker line appears after 20 frames.
        /// </summary>
        int framesLeft = 20;
        void Update()
        {
            framesLeft--;
            if (framesLeft <= 0)
            {
                // Integer Random.Range excludes its maximum, so the next line comes after 10 to 49
                // frames, and sex is 0 or 1.
                framesLeft = UnityEngine.Random.Range(10, 50);
                int sex = UnityEngine.Random.Range(0, 2);
                string name = CreateNickController.Instance.GetRandomName(sex);
                addTexts.Enqueue(string.Format("<color={0}>{1}</color>{2}进入游戏", sex == 0 ? "#57F10B" : "#E30BFD", sex == 0 ? "♂" : "♀", name));
                // The newest line is enqueued first and then the oldest is dropped, which caps the
                // ticker at five lines.
                if (addTexts.Count > 5)
                {
                    addTexts.Dequeue();
                }
                // The text is rebuilt in full on each tick, oldest line first, with each line
                // ending in a newline.
                string txt = string.Empty;
                for (int i = 0; i < addTexts.Count; i++)
                {
                    txt += addTexts.ToArray()[i] + "\n";
                }
                AddText.text = txt;
            }
        }
    }
}
