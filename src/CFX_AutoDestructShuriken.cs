/*
 * Polls the particle system, including its children, every half second, and once nothing is alive
 * it deactivates or destroys its GameObject. OnEnable restarts the check, so a reused object is
 * watched again.
 */
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {

	public bool OnlyDeactivate;

	void OnEnable() {
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()  {
		ParticleSystem ps = GetComponent<ParticleSystem>();

		while(ps != null) {
			yield return new WaitForSeconds(0.5f);
			if(!ps.IsAlive(true)) {
				if(OnlyDeactivate) {
					gameObject.SetActive(false);
				}
				else {
					GameObject.Destroy(gameObject);
				}
				break;
			}
		}
	}
}
