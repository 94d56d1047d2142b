/*
 * Singleton owner of the ad player. The player is created lazily as a PangleAD on first access,
 * and Init only forces that creation early.
 */
using UnityEngine;
using Utilities;

namespace External
{
    public class Advertisement : MonoSingleton<Advertisement>
    {
        private IAdPlayer _adPlayer;
        
        // property -------------------------------------------------------------------------------
        public IAdPlayer AdPlayer => _adPlayer ?? (_adPlayer = new PangleAD());
        
        // public method --------------------------------------------------------------------------
        public void Init()
        {
            var _ = AdPlayer;
        }

    }
}
