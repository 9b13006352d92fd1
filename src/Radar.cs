using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The minimap of the match: a mark for every car in its player's colour, placed around the player's
/// own mark as the car stands from the player's car (ahead is up), e.g. with range 100 and radius
/// 100 a car 50 m ahead is drawn 50 units above the centre. Cars out of range stay on the edge.
/// </summary>
public class Radar : MonoBehaviour
{
    #region VARIABLE & PROPERTIES
    private static Radar _main = null;
    public static Radar main
    {
        get
        {
            return _main;
        }
    }

    /// <summary>
    /// One car on the radar.
    /// </summary>
    class Target
    {
        public Transform transform;
        public Image mark;
        public bool isPlayer;
    }

    List<Target> targets = new List<Target>();
    #endregion

    #region USER INTERFACE
    [SerializeField] private RectTransform pnlTargets;  // Parent of the marks, its centre is the player
    [SerializeField] private Image imgTarget;           // Mark template, copied for every car
    [SerializeField] private float range = 100f;        // Metres from the player to the edge
    [SerializeField] private float radius = 100f;       // UI units from the centre to the edge
    #endregion

    #region MAIN METHODS
    void Awake()
    {
        if (!_main) _main = this; else { Destroy(this); return; }

        imgTarget.gameObject.SetActive(false);
    }

    public void CreateTarget(InfoPlayer player, Transform target, bool isPlayer)
    {
        Image mark = Instantiate(imgTarget, pnlTargets);
        mark.gameObject.name = "Target " + player.name;
        mark.gameObject.SetActive(true);
        mark.color = player.Color;

        targets.Add(new Target() { transform = target, mark = mark, isPlayer = isPlayer });
    }

    public void DestroyTarget(Transform target)
    {
        targets.FindAll(x => x.transform == target).ForEach(x =>
        {
            Destroy(x.mark.gameObject);
            targets.Remove(x);
        });
    }

    void LateUpdate()
    {
        // The player's car last added is the one driven now (a respawn adds a new one).
        Target player = targets.FindLast(x => x.isPlayer && x.transform);

        if (player == null)
            return;

        foreach (var target in targets)
        {
            if (!target.transform)
                continue;

            Vector3 local = player.transform.InverseTransformPoint(target.transform.position);
            Vector3 position = new Vector3(local.x, local.z, 0) / range * radius;

            if (position.magnitude > radius)
                position = position.normalized * radius;

            target.mark.GetComponent<RectTransform>().anchoredPosition = position;
        }
    }
    #endregion
}
