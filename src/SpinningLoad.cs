/*
 * Drives a loading overlay. Init colors the title, text and spinner with one of the first four
 * COLORS and builds the message list. The caller polls TriggeredUpdate, which steps through the
 * messages. SetEnabled(false) destroys the spinner, and the null check in Update then stops the
 * rotation.
 */
using UnityEngine;

public class SpinningLoad : MonoBehaviour
{
   public GUIText Text;
   public GUIText Title;
   public GameObject Spinner;
   public GameObject Background;

   private float    m_fCounter;
   private int      m_nTextIndex;
   private string[] m_arrTexts;

   void Awake()
   {
   }

   public void SetEnabled(bool enabled)
   {
      Text.enabled = enabled;
      if (!enabled)
      {
         Destroy(Spinner);
         Spinner = null;

         Destroy(Background);
         Background = null;
      }
   }

   public void Init(string mask, int total, string title)
   {
      var spinnerSprite = Spinner.GetComponent<SpriteRenderer>();

      int i;
      var color = ConstantManager.COLORS[Random.Range(0, 4)];

      Title.color = color;
      Text.color  = color;
      spinnerSprite.color = color;

      Title.text = title;

      if (total == 0)
      {
         // A zero total still gives one empty entry, so index 0 can always be read.
         m_arrTexts = new[] { string.Empty };
      }
      else
      {
         m_arrTexts = new string[total];
         for (i = 0; i < total; i++)
         {
            // Keys are the mask plus a 1-based index, so mask TIP_ with total 3 localizes TIP_1 to
            // TIP_3. An empty mask gives empty texts.
            m_arrTexts[i] = mask == string.Empty ? string.Empty : (mask + (i + 1)).L();
         }
      }

      Text.text = m_arrTexts[0];

      Text.fontSize = (int)((Screen.width / 480f) * 25);
   }

   public void Init(string mask, int total)
   {
      Init(mask, total, null);
   }

   public void Update()
   {
      if (Spinner != null)
      {
         Spinner.transform.Rotate(new Vector3(0f, 0f, -5f * Time.smoothDeltaTime * 60));
      }
   }

   public bool TriggeredUpdate()
   {
      if (m_arrTexts == null)
      {
         return false;
      }

      // Counts in sixtieths of a second. With three texts, true comes after three delays, and
      // because the counter is not reset, later calls keep returning true.
      m_fCounter += Time.smoothDeltaTime * 60;

      if (m_fCounter > ConstantManager.INTRO_TEXT_DELAY && m_nTextIndex < m_arrTexts.Length - 1)
      {
         m_fCounter = 0f;
         m_nTextIndex++;
         Text.text = m_arrTexts[m_nTextIndex];
      }
      else if (m_fCounter > ConstantManager.INTRO_TEXT_DELAY && m_nTextIndex >= m_arrTexts.Length - 1)
      {
         return true;
      }

      return false;
   }
}
