/*
 * When it wakes, sets the Text child's Image to a sprite loaded from the path that
 * ResourceManager.GetPath builds.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Adventure
{
    public class EndlessResetSuccesView : MonoBehaviour
    {

        void Awake()
        {
           string ResetSucces = ResourceManager.GetPath(false, true, "Adventure/Endless/zi-chongzhichenggong");
           transform.Find("Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(ResetSucces);
        }
    }
}
