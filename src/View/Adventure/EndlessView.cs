using UnityEngine;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// Endless challenge tab of the adventure screen. Nothing in the code drives it yet.
    /// </summary>
    public class EndlessView : MonoBehaviour
    {
    }
}
