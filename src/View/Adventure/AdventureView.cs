/*
 * Hosts the adventure tabs. Show activates the child panel whose index matches the module's
 * position in the controller's AdventureTypes list, and then refreshes that module. On each
 * enable, the tab buttons for modules with an unlock entry are greyed when the player's level is
 * below the unlock level. Awake sets the localized text of every tab label.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
namespace Galletor.Hunter.View.Adventure
{
	[RequirePrefab("GUI/Adventure/AdventureView")]
	public class AdventureView : SceneBase
	{
		public SelectBar SBar;
		public GameObject[] GO_Children;
		public WorldBossView WorldBossView;
		public TowerView TowerView;
		public EndlessView EndlessView;
        public SenceCopy.SenceCopyView SenceCopyView;
		public QuestionsView QuestionsView;
        public AbattoirView AbattoirView;
        public VipSenceView VipSenceView;
		/// <summary>
		/// The module currently shown; UpdateView switches on it.
		/// </summary>
		private ModuleEnum _type;

		public void Show ( ModuleEnum type )
		{
			_type = type;

			// The order of AdventureTypes must match the order of GO_Children. A type missing from
			// the list gives -1, which deactivates every child.
			int index = System.Array.IndexOf ( ( Controller as AdventureController ).AdventureTypes, _type );
			for ( int i = 0; i < GO_Children.Length; i++ )
			{
				GO_Children[i].SetActive ( index == i );
			}
			UpdateView ();
		}

        protected override void OnEnable()
        {
            base.OnEnable();
            // Runs on every enable, so greying follows the player's current level each time the
            // view reopens.
            for (int i= 0; i < SBar.transform.childCount; i++) 
            {
                GameObject BtnGO = SBar.transform.GetChild(i).gameObject;
                UnlockSystemVO data = null;
                // Only these five tab names look up unlock data. Any other child, such as
                // Questions or VipSence, keeps a null entry and is skipped at the null check.
                switch (BtnGO.name)
                {
                    case "Tower":
                        data = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower);
                        break;
                    case "WorldBoss":
                        data = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss);
                        break;
                    case "Endless":
                        data = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless);
                        break;
                    case "SenceCopy":
                        data = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy);
                        break;
                    case "Abattoir":
                        data = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Abattoir);
                        break;
                }
                if (data == null)
                    continue;
                // For example, at level 9 with an unlock level of 10 the tab is greyed; at level
                // 10 it is shown normally.
                if (Singleton<UserModel>.Instance.Level < data.unlock_lv)
                {
                    SetGrey(true, BtnGO);
                }
                else 
                {
                    SetGrey(false, BtnGO);
                }
            }
        }
        private void SetGrey(bool isgrey,GameObject BtnGO)
        {
            if (isgrey)
            {
                // Swaps in the grey material loaded from Resources; the else branch assigns null
                // so the Image falls back to its default material.
                BtnGO.transform.FindChild("Image").GetComponent<Image>().material = UnityEngine.Resources.Load("Materials/Grey Material") as UnityEngine.Material;
            }
            else 
            {
                BtnGO.transform.FindChild("Image").GetComponent<Image>().material = null;
            }
        }
		public void UpdateView ()
		{
			// Only WorldBoss and Questions have a refresh; every other module, including ones with
			// no case here, does nothing.
			switch ( _type )
			{
				case ModuleEnum.WorldBoss:
					WorldBossView.UpdateView ();
					break;
				case ModuleEnum.Questions:
					QuestionsView.UpdateView ();
					break;
				case ModuleEnum.Tower:
					break;
				case ModuleEnum.Endless:
					break;
                case ModuleEnum.SenceCopy:
                    break;
			}
		}
		protected override void Awake ()
		{
			base.Awake ();
			SBar.transform.FindChild ( "Questions/Text" ).GetComponent<Text> ().text = LanguageSystem.Instance.getText ( "Adventure", "Question" );
			SBar.transform.FindChild ( "Tower/Text" ).GetComponent<Text> ().text = LanguageSystem.Instance.getText ( "Adventure", "Tower" );
			SBar.transform.FindChild ( "WorldBoss/Text" ).GetComponent<Text> ().text = LanguageSystem.Instance.getText ( "Adventure", "WorldBoss" );
			SBar.transform.FindChild ( "Endless/Text" ).GetComponent<Text> ().text = LanguageSystem.Instance.getText ( "Adventure", "Endless" );
            SBar.transform.FindChild("SenceCopy/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "SenceCopy");
            SBar.transform.FindChild("Abattoir/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "Abattoir");
            SBar.transform.FindChild("VipSence/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "VipSence");
		}
	}
}
