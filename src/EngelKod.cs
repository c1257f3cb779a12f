/*
 * Removes a spawned obstacle or coin in one of two ways: on a timer when NesneyiYoket is set, or
 * on touching a "zemin" object, where sil first spawns the particle effect.
 */
using UnityEngine;

public class EngelKod : MonoBehaviour
{
    public float yokOlmaSüresi;
    public bool NesneyiYoket;
    public GameObject particle;

    void Start()
    {
        if(NesneyiYoket)
        {
          Destroy(gameObject, yokOlmaSüresi);  
        }
    }

    void OnCollisionEnter(Collision nesne)
    {
        if(nesne.gameObject.tag == "zemin" && !NesneyiYoket)
        {
            sil();
        }
    }

    public void sil()
    {
        Instantiate(particle, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
