// Stand-in for Photon PUN classic (1.7x/1.8x): PhotonView, the networked identity of an object
// (view id, owner, isMine) and its RPC call.
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID { get; internal set; }
	public PhotonPlayer owner { get; internal set; }

	// a view nobody owns (not instantiated over the network) belongs to the master client, as in PUN
	public bool isMine { get { return owner != null ? owner.isLocal : PhotonNetwork.isMasterClient; } }

	public static PhotonView Get(Component component)
	{
		return component.GetComponent<PhotonView>();
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters ?? new object[0]);
	}
}
