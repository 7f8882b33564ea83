using System;
using UnityEngine;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// Daily quiz tab of the adventure screen.
    /// </summary>
    public class QuestionsView : MonoBehaviour
    {
        public void UpdateView()
        {
            throw new NotImplementedException("adventure: quiz screen");
        }
    }
}
