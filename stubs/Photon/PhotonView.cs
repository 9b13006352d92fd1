// Stand-in for Photon PUN (classic): PhotonView, the networked identity of a GameObject, and Photon.MonoBehaviour.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A view's id tells its owner: viewID / 1000 is the owner's actor number (0: a scene view, the
/// master's).
/// </summary>
public class PhotonView : UnityEngine.MonoBehaviour
{
    internal const int MaxViewIds = 1000;

    public int viewID;

    /// <summary>
    /// The owning player in the room, or null for a scene view or an owner who isn't there.
    /// </summary>
    public PhotonPlayer owner => PhotonNetwork.playerList.FirstOrDefault(p => p.ID == viewID / MaxViewIds);

    /// <summary>
    /// This client owns the view, or it is the master and the view has no owner in the room.
    /// </summary>
    public bool isMine => viewID / MaxViewIds == PhotonNetwork.player.ID || owner == null && PhotonNetwork.isMasterClient;

    /// <summary>
    /// Runs at once, on this GameObject, each [PunRPC] method of that name that takes the arguments,
    /// or the arguments and a PhotonMessageInfo, when the target includes this client.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogError("PhotonView.RPC \"" + methodName + "\" needs a room; the client is not in one.");
            return;
        }
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient)
            return;

        if (!Receive(methodName, parameters.Length, PhotonNetwork.player, declared => parameters))
            Debug.LogError("PhotonView with ID " + viewID + " has no [PunRPC] method \"" + methodName + "\" that takes " + parameters.Length + " argument(s).");
    }

    /// <summary>
    /// Runs each [PunRPC] method of that name on this GameObject that takes argCount arguments, or
    /// those and a PhotonMessageInfo from the sender; arguments gives them for a method's parameters.
    /// False when there is none.
    /// </summary>
    internal bool Receive(string methodName, int argCount, PhotonPlayer sender, Func<ParameterInfo[], object[]> arguments)
    {
        bool found = false;
        foreach (var behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] declared = method.GetParameters();
                bool withInfo = declared.Length == argCount + 1 && declared[^1].ParameterType == typeof(PhotonMessageInfo);
                if (method.Name != methodName || declared.Length != argCount && !withInfo || !method.IsDefined(typeof(PunRPC)))
                    continue;
                found = true;
                object[] args = arguments(declared);
                if (withInfo)
                    args = args.Append(new PhotonMessageInfo { sender = sender }).ToArray();
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
        return found;
    }
}

namespace Photon
{
    /// <summary>
    /// A MonoBehaviour with its GameObject's PhotonView at hand.
    /// </summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
