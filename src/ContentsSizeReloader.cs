/*
 * Each time the object is enabled, this switches its ContentSizeFitter off, then switches it back
 * on once after more than Delay seconds of frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentsSizeReloader : MonoBehaviour {

    public float Delay;
    public ContentSizeFitter contentSizeFilter;

    private bool m_bReloaded;
    private float m_fTimeCur;

	void OnEnable()
    {
        m_bReloaded = false;
        m_fTimeCur = 0f;

        if (contentSizeFilter == null)
        {
            contentSizeFilter = GetComponent<ContentSizeFitter>();
        }

        if (contentSizeFilter != null)
        {
            contentSizeFilter.enabled = false;
        }
    }

    void Update()
    {
        if (m_bReloaded || contentSizeFilter == null) return;

        m_fTimeCur += Time.deltaTime;

        // The comparison is strict, so with Delay 0 the fitter comes back on the first frame with
        // a positive deltaTime.
        if (m_fTimeCur > Delay && !contentSizeFilter.enabled)
        {
            contentSizeFilter.enabled = true;
            m_bReloaded = true;
        }
    }
}
