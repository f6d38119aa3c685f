/*
 * Each frame, sets _Dissolve on every listed renderer's shared material to the AutoDestruct's
 * elapsed dead-time fraction, clamped to 0 to 1. The DeadTime check keeps zero out of the divisor.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets;

public class DissolveController : MonoBehaviour {
    public AutoDestruct AutoDestruct;
    public List<SkinnedMeshRenderer> SkinnedMeshRenderers;
  
    // Update is called once per frame
    public void Update () {
        if (AutoDestruct.DeadTime > 0) {
            foreach (SkinnedMeshRenderer renderer in SkinnedMeshRenderers) {
                renderer.sharedMaterial.SetFloat("_Dissolve", Mathf.Clamp01(AutoDestruct.CurrentDeadTime/AutoDestruct.DeadTime));
            }
        }
	}
}
