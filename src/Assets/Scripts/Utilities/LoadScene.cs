/*
 * Declares two public methods with empty bodies, so calling either one does nothing.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour
{
        public void AsyncLoading()
        {
        }
    
        public void SynchronousLoading()
        {
        }
}
