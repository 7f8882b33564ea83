using UnityEngine;

namespace Galletor.Hunter.View.HUD
{
    /// <summary>
    /// Guide highlight on a HUD button: the child "AlfaImage" is shown while a guide points at it.
    /// </summary>
    public class HUDclick : MonoBehaviour
    {
        public GameObject AlfaImage;

        public void ShowAlfaImage()
        {
            image().SetActive(true);
        }

        public void HideAlfaImage()
        {
            image().SetActive(false);
        }

        private GameObject image()
        {
            if (AlfaImage == null) AlfaImage = transform.Find("AlfaImage").gameObject;
            return AlfaImage;
        }
    }
}
