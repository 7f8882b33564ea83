/*
 * Combat UI scene: SetInfoPanel writes a title and text into the info panel and then shows it,
 * while the rank button is left for other code to wire.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/CombatUIView")]
    public class CombatUIView : SceneBase
    {
        public GameObject InfoPanel;
        public Text InfoTitle;
        public Text InfoText;
        public Button RankActiviBtn;

        public void SetInfoPanel(string title, string info)
        {
            InfoTitle.text = title;
            InfoText.text = info;
            InfoPanel.SetActive(true);
        }
    }
}
