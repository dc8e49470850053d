/*
 * Creates an empty private list of game objects when the component wakes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Project.Scripts
{
    public class Basket : MonoBehaviour
    {
        private List<GameObject> _fishes;

        private void Awake()
        {
            _fishes = new List<GameObject>();
        }
    }
}
