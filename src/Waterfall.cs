/*
 * Places the waterfall's two pooled cloud particle systems. Start runs Init, which waits initDelay
 * seconds, takes a front-cloud system from the factory pool, copies the front marker's position
 * and rotation, activates it and marks it in use. After a second wait it does the same for the
 * back clouds. OnDisable marks any obtained system available again and deactivates it.
 */
using System.Collections;
using CalviLin;
using UnityEngine;

public class Waterfall : MonoBehaviour
{
	[SerializeField]
	private Transform frontCloudsPosition;
	[SerializeField]
	private Transform backCloudsPosition;
	[SerializeField, Range(0, 1)]
    private float initDelay = 0.1f;

    private PooledParticleSystem frontClouds;
	private PooledParticleSystem backClouds;

	private void Start()
	{
		StartCoroutine(Init(initDelay));
	}

	private IEnumerator Init(float delay)
	{
	    var wait = new WaitForSeconds(delay);

		yield return wait;
		frontClouds = Game.Factory.WaterfallFrontCloudsPool.Obtain();
		frontClouds.transform.position = frontCloudsPosition.position;
		frontClouds.transform.rotation = frontCloudsPosition.rotation;
		frontClouds.ParticleSystem.gameObject.SetActive(true);
        frontClouds.isAvailable = false;

		yield return wait;
        backClouds = Game.Factory.WaterfallBackCloudsPool.Obtain();
		backClouds.transform.position = backCloudsPosition.position;
		backClouds.transform.rotation = backCloudsPosition.rotation;
		backClouds.ParticleSystem.gameObject.SetActive(true);
		backClouds.isAvailable = false;
    }

	private void OnDisable()
    {
        // Either reference can still be null if the object is disabled before Init reached it.
        if(frontClouds != null)
        {
            frontClouds.isAvailable = true;
            frontClouds.gameObject.SetActive(false);
        }
        if(backClouds != null)
        {
            backClouds.isAvailable = true;
            backClouds.gameObject.SetActive(false);
        }

        frontClouds = backClouds = null;
    }
}
