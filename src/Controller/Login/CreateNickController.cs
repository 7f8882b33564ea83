/*
 * Runs the new-character screen: it loads a name table from a resource, picks a random starting
 * sex and random name, and shows the view. SetSex greys out the unselected sex buttons and shows
 * the matching 3D role. CreateRole trims and validates the typed name before handing it to login
 * with a one-based sex value. Close clears the name table, so Init must run again before the next
 * use.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.View.Login;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Controller.Login
{
    public class CreateNickController : BasicSceneController<CreateNickView>
	{
        /// <summary>
        /// Zero-based sex index matching child order under Bottom/Sex; passed on as _mSex + 1.
        /// </summary>
        private int _mSex;

        /// <summary>
        /// Entries from the RandomName config; each is read by the keys "name", "boy" and "girl".
        /// </summary>
        private List<JsonData> _nameDataList;
		public void Init()
		{
            string path = ResourceManager.GetPath(false, true, "Configs/RandomName");
            TextAsset ta = Resources.Load<TextAsset>(path);
		    // The text asset is unloaded right after parsing, so the parsed list is the only copy
		    // kept.
		    _nameDataList = JsonMapper.ToObject(ta.text).asList();

            Resources.UnloadAsset(ta);

            // The integer overload excludes the upper bound, giving 0, 1 or 2, one per sex button.
            _mSex = Random.Range(0, 3);
            SetSex(_mSex, true);
            RandomNameBtn();
			Show ();
		}

		/// <summary>
		/// Re-selecting the current sex returns early, except on first show, where the whole button
		/// row must be styled.
		/// </summary>
		void SetSex (int sex, bool isFirstShow = false)
		{
			if (_mSex == sex && !isFirstShow)
				return;
			
			Material mat = Resources.Load<Material>("Materials/Grey Material"); 


			//进入界面初始化
			GameObject go = View.transform.FindChild ("Bottom/Sex").gameObject;
			// On first show, every child except the chosen one gets the grey material and stays
			// clickable.
			if (isFirstShow) {
                for (int i = go.transform.childCount, j = 0; j < i; j++)
                {
					if (j == _mSex)
						continue;
					go.transform.GetChild (j).GetComponent <Button>().interactable = true;
					go.transform.GetChild (j).GetComponent <Image>().material = mat;	
					go.transform.GetChild (j).FindChild ("Image").GetComponent <Image>().material = mat;
				}
			} else {
				// Later changes only grey the previously selected child, since all others are
				// already grey.
				go.transform.GetChild (_mSex).GetComponent <Button>().interactable = true;
				go.transform.GetChild (_mSex).GetComponent <Image>().material = mat;	
				go.transform.GetChild (_mSex).FindChild ("Image").GetComponent <Image>().material = mat;
			}
			_mSex = sex;

			// The chosen button is made unclickable and its material cleared, so it looks selected
			// and can't be clicked again.
			go.transform.GetChild (_mSex).GetComponent <Button>().interactable = false;
			go.transform.GetChild (_mSex).GetComponent <Image>().material = null;
			go.transform.GetChild (_mSex).FindChild ("Image").GetComponent <Image>().material = null;

            // The role index is one-based, the same +1 mapping CreateRole sends to login.
            View._ui3dCamera.ShowRole((_mSex + 1),View,-1,-1,0,false,true);

		}

        private void RandomNameBtn()
        {
            string txt = GetRandomName(_mSex);
            View.input_name.text = txt;
            View.input_name.transform.FindChild("Text").GetComponent<Text>().text = txt;
        }

        /// <param name="sex">0  male 1 female</param>
        public string GetRandomName(int sex)
        {
            string surname = string.Empty;
            string givenName = string.Empty;
            // An empty table returns an empty name instead of looping forever below.
            if (_nameDataList.Count == 0)
            {
                return string.Empty;
            }

            // Surname and given name come from independently drawn entries; each draw repeats
            // while its value is null or empty.
            while (string.IsNullOrEmpty(surname))
            {
                int index = Random.Range(0, _nameDataList.Count);
                surname = _nameDataList[index]["name"].GetType<string>();
            }

            while (string.IsNullOrEmpty(givenName))
            {
                // Any sex other than 0, including 2, reads the "girl" column.
                string genderKey = sex == 0 ? "boy" : "girl";

                int index = Random.Range(0, _nameDataList.Count);
                givenName = _nameDataList[index][genderKey].GetType<string>();
            }
            return surname + givenName;
        }

        void CreateRole()
        {
            // Trimming first makes a name of only spaces count as empty.
            string txt = View.input_name.text.Trim();

            if (string.IsNullOrEmpty(txt))
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("server", "empty name"));
                return;
            }

            // A non-empty result is the offending text and is shown to the player; creation stops.
            string sensitive = Singleton<LanguageSystem>.Instance.GetSensitiveString(txt);
            if (!string.IsNullOrEmpty(sensitive))
            {
                DialogSystem.Instance.ShowConfirmDialog("名字内包含非法字符: " + sensitive);
                return;
            }

            LoginController.Instance.doCreateNick(txt, _mSex+1);
        }

        void OnSexBtnClick(GameObject go)
		{
		    // A button with an unmatched name falls back to sex 0.
		    int sex = 0;
			switch (go.name) {
			case "male" :
				sex = 0;
				break;
			case "female" :
				sex = 1;
				break;
                case "barbarian":
			    sex = 2;
			    break;
			}
			SetSex (sex);
			AudioManager.Instance.PlayClick();
		}

		protected override void OnBind (CreateNickView view)
		{
			base.OnBind (view);
			view.sex_male.onClick.RemoveAllListeners ();
			view.sex_female.onClick.RemoveAllListeners ();
			
			view.btn_create.onClick.AddListener (CreateRole);
			view.RandomBtn.onClick.AddListener(RandomNameBtn);
            // The three sex buttons share one handler through the event trigger listener, which
            // tells them apart by GameObject name.
            EventTriggerListener.Get(view.sex_female.gameObject).onClick = EventTriggerListener.Get(view.sex_male.gameObject).onClick = EventTriggerListener.Get(view.sex_barbarian.gameObject).onClick = OnSexBtnClick;
		}

		protected override void OnUnbind (CreateNickView view)
		{
			base.OnUnbind (view);
			view.sex_male.onClick.RemoveAllListeners ();
			view.sex_female.onClick.RemoveAllListeners ();
			
			view.btn_create.onClick.RemoveAllListeners ();
			view.RandomBtn.onClick.RemoveAllListeners();
			
			EventTriggerListener.Get(view.sex_female.gameObject).onClick = EventTriggerListener.Get(view.sex_male.gameObject).onClick = null;
		}

        public static CreateNickController Instance { get { return mInstance; } }

        private static readonly CreateNickController mInstance = new CreateNickController();

        /// <summary>
        /// Clearing the name table empties it, so GetRandomName returns an empty string until Init
        /// reloads it.
        /// </summary>
        public override void Close()
        {
            base.Close();

            if(null != _nameDataList)
                _nameDataList.Clear();
        }
    }
}
