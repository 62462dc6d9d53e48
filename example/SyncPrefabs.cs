using UnityEngine;

namespace Example
{
    /// <summary>
    /// Data sync and Facebook, as the editor set them up: the data-sync popup with its connect and
    /// disconnect buttons, the Facebook popups and their pooled friend cards.
    /// </summary>
    public static partial class Prefabs
    {
        static void RegisterSync()
        {
            Simulation.RegisterPrefab("DataSyncPopup", Lengths("buttons", 2), typeof(DataSyncPopupHandler));
            Simulation.RegisterPrefab("FBLoginPopup", null, typeof(FBLoginPopupHandler));
            Simulation.RegisterPrefab("FBIInviteFriendsPopup", null, typeof(FBIInviteFriendsPopupHandler));
            Simulation.RegisterPrefab("FBSendPresentPopup", null, typeof(FBSendPresentPopupHandler));
            Simulation.RegisterPrefab("FBFriendCard", null, typeof(FBFriendCard), typeof(BoxCollider));
        }
    }
}
