/*
 * Runs the character shop: browsing moves karakterno across the shop models, selecting saves it as
 * hangisisecili, and buying spends gold held in the karakter component on the same GameObject.
 * Every action ends in yenile, which reloads the selection and unlocks from PlayerPrefs and
 * redraws the models, labels and buy button. marketac and marketkapa swap the camera pose and
 * panels between the shop and the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Market : MonoBehaviour
{
    public GameObject ıappanel;
    public bool market;
    public Transform kamera;
    public GameObject MarketAdası,MarketPanel, TümHepsi;
    karakter kr;
    public int karakterno,hangisisecili;
    public GameObject[] karakterler, magzakarakterler;
    public Text secilitxt, fiyattxt;
    public int fiyat;
    public GameObject satınalbuton;
    public int[] KarakterKilit;

    void Start()
    {
        kr = GetComponent<karakter>();
        // KarakterKilit is sized by karakterler but indexed by karakterno, which ranges over
        // magzakarakterler, so the two arrays need the same length.
        KarakterKilit = new int[karakterler.Length];
        yenile();
    }

    public void IAP_ac()
    {
       ıappanel.SetActive(true);
    }

    public void IAP_kapa()
    {
        ıappanel.SetActive(false);
    }

    public void ParaEkle(int miktar)
    {
        kr.altin = kr.altin + miktar;
    }

    public void karakterileri()
    {
        // Stops at the last shop model instead of wrapping around.
        if (karakterno < magzakarakterler.Length - 1)
        {
            karakterno++;
        }

        yenile();
    }

    public void karaktersec()
    {
        hangisisecili = karakterno;
        PlayerPrefs.SetInt("hangisi", hangisisecili);
        yenile();
    }

    public void karakterGeri()
    {
        if (karakterno > 0)
        {
            karakterno--;
        }

        yenile();
    }

    public void satınal()
    {
        // fiyat is 75, as set by each yenile; on success the whole unlock array is rewritten under
        // the keys karakter_0, karakter_1 and so on.
        if (kr.altin >= fiyat)
        {
            kr.altin = kr.altin - fiyat;
            KarakterKilit[karakterno] = 1;
            for (int i = 0; i < KarakterKilit.Length; i++)
            {
                PlayerPrefs.SetInt("karakter_" + i, KarakterKilit[i]);
            }
        }
        yenile();
    }

    public void Oyundançık()
    {
        Application.Quit();
    }

    public void yenile()
    {
        fiyat = 75;
        // The current field value is the fallback, so with no saved key the in-memory selection
        // stays.
        hangisisecili = PlayerPrefs.GetInt("hangisi", hangisisecili);
        
        for(int i = 0; i < magzakarakterler.Length; i++)
        {
            magzakarakterler[i].SetActive(false);
        }
        magzakarakterler[karakterno].SetActive(true);

        for(int i = 0; i < karakterler.Length; i++)
        {
            karakterler[i].SetActive(false);
        }
        karakterler[hangisisecili].SetActive(true);

        if (karakterno == hangisisecili)
        {
            secilitxt.text = "SELECTED";
        }
        else
        {
            secilitxt.text = "SELECT";
        }

        for(int i = 0; i < KarakterKilit.Length; i++)
        {
            KarakterKilit[i] = PlayerPrefs.GetInt("karakter_" + i, KarakterKilit[i]);
        }

        // Character 0 counts as owned, so its buy button stays hidden.
        if (KarakterKilit[0] == 0)
        {
            KarakterKilit[0] = 1;
        }

        if (KarakterKilit[karakterno] == 1)
        {
            satınalbuton.SetActive(false);
        }
        else
        {
            // With "#,###", 75 prints as "75" and 1500 would print as "1,500".
            fiyattxt.text = fiyat.ToString("#,###");
            if (karakterno != 0)
            {
                satınalbuton.SetActive(true);
            }
            else
            {
                satınalbuton.SetActive(false);
            }
        }
    }

    public void marketac()
    {
        market = true;
        // Fixed camera pose looking at the shop island; marketkapa restores the menu pose, turned
        // 180 degrees.
        kamera.position = new Vector3(0, 2.15f, 8.19f);
        kamera.rotation = Quaternion.Euler(0, 0, 0);
        MarketAdası.SetActive(true);
        MarketPanel.SetActive(true);
        kr.AnaMenüPanel.SetActive(false);
        TümHepsi.SetActive(false);
        yenile();
    }

    public void marketkapa()
    {
        market = false;
        kamera.position = new Vector3(0.0f, 1.91f, 6.78f);
        kamera.rotation = Quaternion.Euler(0, 180, 0);
        MarketAdası.SetActive(false);
        MarketPanel.SetActive(false);
        kr.AnaMenüPanel.SetActive(true);
        TümHepsi.SetActive(true);
    }
}
