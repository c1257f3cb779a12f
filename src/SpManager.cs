/*
 * Spawns obstacle and coin waves across parallel lanes. engelat uses the run time zaman to pick
 * how many lanes get obstacles, marks each lane in kacengel and shows warning markers. It then
 * schedules engelolustur one second later to instantiate at SpanwPoint, and reschedules itself
 * after engelolusmasüresi. Both methods read kacengel and paraolasılıgı, so each spawn follows the
 * latest plan. The loop runs only while the karakter is neither in the menu nor dead.
 */
using UnityEngine;
using UnityEngine.UI;


public class SpManager : MonoBehaviour
{
    public Transform[] SpanwPoint;
    public int[] kacengel;
    public GameObject[] engeller;
    public float engelolusmasüresi,zaman;
    public int hangengeloluscak, nerdeoluscak, kacengeloluscak;
    public int paraolasılıgı;
    public GameObject[] ünlemler, paraünlemler, haritalar;
    public GameObject paraObje;
    public karakter kr;
    public Text skortxt;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void RandomHarita()
    {
        int olacakharita = Random.Range(0, haritalar.Length);
        for (int i = 0; i < haritalar.Length; i++)
        {
            haritalar[i].SetActive(false);
        }
        haritalar[olacakharita].SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if(!kr.AnaMenüBool && !kr.Öldü)
        {
            zaman += Time.deltaTime;
            skortxt.text = Mathf.Round(kr.skor).ToString();
        }
    }

    public void engelat()
    {
        if (!kr.AnaMenüBool && !kr.Öldü)
        {
            // Random.Range on ints excludes the max, so the count is 1–5 lanes before 30 s, 4–6
            // until 60 s, then 6; at zaman exactly 0 no branch matches and the previous count is
            // reused.
            if (zaman < 30 && zaman > 0)
            {
                kacengeloluscak = Random.Range(1, 6);
            }
            else if (zaman >= 30 && zaman < 60)
            {
                kacengeloluscak = Random.Range(4, 7);
            }
            else if (zaman >= 60)
            {
                kacengeloluscak = 6;
            }

            for (int i = 0; i < kacengel.Length; i++)
            {
                kacengel[i] = 0;
            }

            // Lane codes are 1 for an obstacle, 0 for a free lane that can get a coin, and 2 for
            // neither. With 6 lanes and a count of 4, two random picks (possibly the same lane)
            // become 2, then each of indices 0–3 still at 0 puts a 1 on a random lane.
            int altsinir = kacengel.Length - kacengeloluscak;
            for (int i = 0; i < altsinir; i++)
            {
                kacengel[Random.Range(0, kacengel.Length)] = 2;
            }


            for (int i = 0; i < kacengeloluscak; i++)
            {
                if (kacengel[i] == 0)
                {
                    int yer = Random.Range(0, kacengel.Length);
                    kacengel[yer] = 1;
                }
            }

            hangengeloluscak = Random.Range(0, engeller.Length);

            for (int i = 0; i < ünlemler.Length; i++)
            {
                ünlemler[i].SetActive(false);
            }

            for (int i = 0; i < paraünlemler.Length; i++)
            {
                paraünlemler[i].SetActive(false);
            }

            // Values run from 0 to 10, so coins appear on free lanes 2 times in 11.
            paraolasılıgı = Random.Range(0, 11);

            for (int i = 0; i < kacengel.Length; i++)
            {
                if (kacengel[i] == 1)
                {
                    ünlemler[i].SetActive(true);
                }
                else if (kacengel[i] == 0)
                {
                    ünlemler[i].SetActive(false);
                    if (paraolasılıgı >= 9)
                    {
                        paraünlemler[i].SetActive(true);
                    }
                }
            }

            Invoke("engelat", engelolusmasüresi);
            Invoke("engelolustur", 1);
        }       
    }

    public void engelolustur()
    {
        // Each wave shortens the interval by 0.05, starting from 2.6, until it falls below 1.5.
        if(engelolusmasüresi >= 1.5f)
        {
            engelolusmasüresi -= 0.05f;
        }

        for (int i = 0; i < kacengel.Length; i++)
        {
            if(kacengel[i] == 1)
            {
                hangengeloluscak = Random.Range(0, engeller.Length);
                Instantiate(engeller[hangengeloluscak], SpanwPoint[i].position, engeller[hangengeloluscak].transform.rotation);
            }
            else if(kacengel[i] == 0 && paraolasılıgı >= 9)
            {
                Instantiate(paraObje, SpanwPoint[i].position, paraObje.transform.rotation);
            }
        } 
    }

}
