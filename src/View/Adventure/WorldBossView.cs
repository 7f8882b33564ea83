using System;
using UnityEngine;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// World boss tab of the adventure screen.
    /// </summary>
    public class WorldBossView : MonoBehaviour
    {
        public void UpdateView()
        {
            throw new NotImplementedException("adventure: world boss screen");
        }
    }
}
