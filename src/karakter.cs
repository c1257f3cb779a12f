/*
 * Drives the player: button handlers set sag/sol flags that Update turns into sideways force, and
 * collisions with "engel" and "para" objects end the run or add gold. The score grows each frame
 * of a live run. oyunabasla, anamenuyedon and Death switch between run, menu and game-over state
 * through AnaMenüBool and Öldü, which SpManager also reads to run or halt its spawn loop. Gold and
 * the high score persist in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;


public class karakter : MonoBehaviour
{
    public bool sag, sol;
    public float güç;
    Rigidbody rgd;
    public bool AnaMenüBool;
    public bool Öldü;
    public GameObject AnaMenüPanel, GameOverPanel, YüksekSkorYıldız;

    public SpManager spmngr;

    public int altin, oyundankazanilanaltin;
    public float skor, highscore;
    public Text altintxt, oyundankazanilanaltintxt, skortxt, yüksekskortxt;

    Market mrkt;

    public GameObject pausepanel;

    void Start()
    {
        rgd = GetComponent<Rigidbody>();
        mrkt = GetComponent<Market>();
        AnaMenüBool = true;
        // Saved values fall back to the current field values when no key exists.
        altin = PlayerPrefs.GetInt("systemgld", altin);  
        highscore = PlayerPrefs.GetFloat("high", highscore);
    }

    void OnCollisionEnter(Collision nesne)
    {
        if (nesne.gameObject.tag == "engel")
        {
            if (!Öldü)
            {
                Death();
            }
           // The obstacle is removed even on later hits after death; it needs an EngelKod
           // component, as do coins below.
           nesne.gameObject.GetComponent<EngelKod>().sil();
        }

        if (nesne.gameObject.tag == "para")
        {
            altin++;
            oyundankazanilanaltin++;
            nesne.gameObject.GetComponent<EngelKod>().sil();
            PlayerPrefs.SetInt("systemgld", altin);

        }
    }    

    void Update()
    {
        PlayerPrefs.SetInt("systemgld", altin);

        if (sag)
        {
            // While sag is set the body is pushed along Vector3.left, and while sol is set along
            // Vector3.right; sagbas and solbas each clear the other flag.
            rgd.AddForce(Vector3.left * güç);
        }
        else if (sol)
        {
            rgd.AddForce(Vector3.right * güç);
        }

        if(altin > 0)
        {
            // "#,###" formats 0 as an empty string, hence the separate "0"; 1234 prints as
            // "1,234".
            altintxt.text = altin.ToString("#,###");
        }
        else
        {
            altintxt.text ="0";
        }
        

        if(!AnaMenüBool && !Öldü)
        {
            // The score rate rises as spawns speed up: 2.4 per second at the starting interval of
            // 2.6, and 3.5 per second near 1.5.
            skor += (5 - spmngr.engelolusmasüresi) * Time.deltaTime;
        } 
    }

    public void sagbas() 
    {
        sag = true;
        sol = false;
    }

    public void sagcek()
    {
        sag = false;
    }
    
    public void solbas()
    {
        sol = true;
        sag = false;
    }

    public void solcek()
    {
        sol = false;
    }

    public void oyunabasla()
    {
        // Clears a pause, since pause sets timeScale to 0.
        Time.timeScale = 1;
        spmngr.RandomHarita();
        pausepanel.SetActive(false);
        transform.position = new Vector3(0, 0.383f, -0.98f);
        GameOverPanel.SetActive(false);
        mrkt.marketkapa();    
        AnaMenüBool = false;
        AnaMenüPanel.SetActive(false);
        oyundankazanilanaltin = 0;
        skor = 0;
        spmngr.zaman = 0;
        spmngr.engelolusmasüresi = 2.6f;
        Öldü = false;
        // Drops the previous run's pending waves, then starts the self-rescheduling spawn loop;
        // Öldü must already be false or engelat does nothing.
        spmngr.CancelInvoke();
        spmngr.engelat();
    }

    public void anamenuyedon()
    {
        pausepanel.SetActive(false);
        spmngr.RandomHarita();
        Time.timeScale = 1;
        // With AnaMenüBool true, the next scheduled engelat does nothing, which ends the spawn
        // loop.
        AnaMenüBool = true;
        Öldü = false;
        skor = 0;
        spmngr.zaman = 0;
        spmngr.engelolusmasüresi = 2.6f;
        GameOverPanel.SetActive(false);
        AnaMenüPanel.SetActive(true);
        oyundankazanilanaltin = 0;
        transform.position = new Vector3(0, 0.383f, -0.98f);
    }

    public void Death()
    {
        Öldü = true;
        GameOverPanel.SetActive(true);
        oyundankazanilanaltintxt.text = "Coins +: " + oyundankazanilanaltin.ToString();
        skortxt.text = "Score: " + Mathf.Round(skor).ToString("#,###");
        if (skor > highscore)
        {
            highscore = skor;
            // The high score is saved only when it is beaten.
            PlayerPrefs.SetFloat("high", highscore);
            YüksekSkorYıldız.SetActive(true);
        }
        else
        {
            YüksekSkorYıldız.SetActive(false);
        }
        yüksekskortxt.text = "Highscore: " + Mathf.Round (highscore).ToString("#,###");
    }

    public void pause()
    {
        pausepanel.SetActive(true);
        Time.timeScale = 0;   
    }

    public void pausedevam()
    {
        pausepanel.SetActive(false);
        Time.timeScale = 1;
    }

}
