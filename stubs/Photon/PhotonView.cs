// Stand-in for Photon PUN (classic): PhotonView, the networked identity of a GameObject, and Photon.MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// A view's id tells its owner: viewID / 1000 is the owner's actor number (0: a scene view, the
/// master's). RPC runs the [PunRPC] method at once on this GameObject when the target includes
/// this client.
/// </summary>
public class PhotonView : UnityEngine.MonoBehaviour
{
    internal const int MaxViewIds = 1000;

    [SerializeField] private int viewIdField;

    public int viewID
    {
        get { return viewIdField; }
        set { viewIdField = value; }
    }

    int ownerId
    {
        get { return viewIdField / MaxViewIds; }
    }

    /// <summary>
    /// The owning player in the room, or null for a scene view or an owner who isn't there.
    /// </summary>
    public PhotonPlayer owner
    {
        get { return PhotonNetwork.FindPlayer(ownerId); }
    }

    /// <summary>
    /// This client owns the view, or it is the master and the view has no owner in the room.
    /// </summary>
    public bool isMine
    {
        get
        {
            if (ownerId == PhotonNetwork.player.ID)
                return true;
            return owner == null && PhotonNetwork.isMasterClient;
        }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (parameters == null)
            parameters = new object[] { null };

        if (!PhotonNetwork.inRoom)
        {
            Debug.LogError("PhotonView.RPC \"" + methodName + "\" needs a room; the client is not in one.");
            return;
        }

        bool reachesThisClient = target == PhotonTargets.All
            || target == PhotonTargets.AllBuffered
            || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (!reachesThisClient)
            return;

        var info = new PhotonMessageInfo(PhotonNetwork.player);
        bool found = false;
        foreach (var behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (behaviour == null)
                continue;

            object[] args;
            MethodInfo method = FindRpc(behaviour.GetType(), methodName, parameters, info, out args);
            if (method == null)
                continue;

            found = true;
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        if (!found)
        {
            Debug.LogError("PhotonView with ID " + viewID + " has no [PunRPC] method \"" + methodName + "\" that takes "
                + parameters.Length + " argument(s): " + string.Join(", ", parameters.Select(p => p == null ? "null" : p.GetType().Name)));
        }
    }

    /// <summary>
    /// The first [PunRPC] method of that name (in the class or its bases) whose parameters take the
    /// arguments, or take them plus a PhotonMessageInfo at the end.
    /// </summary>
    static MethodInfo FindRpc(Type type, string name, object[] parameters, PhotonMessageInfo info, out object[] args)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(flags))
            {
                if (method.Name != name || !method.IsDefined(typeof(PunRPC), true))
                    continue;

                ParameterInfo[] declared = method.GetParameters();
                if (declared.Length == parameters.Length && Takes(declared, parameters))
                {
                    args = parameters;
                    return method;
                }
                if (declared.Length == parameters.Length + 1
                    && declared[declared.Length - 1].ParameterType == typeof(PhotonMessageInfo)
                    && Takes(declared, parameters))
                {
                    args = parameters.Concat(new object[] { info }).ToArray();
                    return method;
                }
            }
        }
        args = null;
        return null;
    }

    static bool Takes(ParameterInfo[] declared, object[] parameters)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = declared[i].ParameterType;
            if (parameters[i] == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                    return false;
            }
            else if (!type.IsInstanceOfType(parameters[i]))
            {
                return false;
            }
        }
        return true;
    }
}

namespace Photon
{
    /// <summary>
    /// A MonoBehaviour with its GameObject's PhotonView at hand.
    /// </summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        [NonSerialized] private PhotonView photonViewCache;

        public PhotonView photonView
        {
            get
            {
                if (photonViewCache == null)
                    photonViewCache = GetComponent<PhotonView>();
                return photonViewCache;
            }
        }
    }
}
