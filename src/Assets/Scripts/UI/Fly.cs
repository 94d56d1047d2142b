/*
 * Pooled effect object: the pool's init shows its GameObject, recovery hides it, and Dispose
 * destroys it.
 */
using System;
using UnityEngine;
using Utilities;

namespace UI
{
    public class Fly : MonoBehaviour, IPoolable, IDisposable
    {
        public void Dispose()
        {
            Destroy(this.gameObject);
        }

        public void OnInit()
        {
            this.gameObject.SetActive(true);
        }

        public void OnRecover()
        {
            this.gameObject.SetActive(false);
        }

    }
}
