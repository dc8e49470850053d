/*
 * Handles the menu buttons. Play fades this canvas and the theme music out over 1.5 s, fades the
 * game canvas in and releases the hook body. When the menu fade ends, GoToPlayScene swaps in the
 * play theme, fades it up and hides the menu.
 */
using DG.Tweening;
using UnityEngine;

public class MenuCanvasController : MonoBehaviour
{
    [SerializeField] private CanvasGroup _game;
    public GameObject controlsPanel;

    public Rigidbody hook;

    public AudioClip playtheme;
    public AudioSource themeSource;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ExitButton()
    {
        Application.Quit();
    }


    public void PlayButton()
    {
        GetComponent<CanvasGroup>().DOFade(0, 1.5f).OnComplete(GoToPlayScene);
        themeSource.DOFade(0, 1.5f);
        _game.DOFade(1, 1);
        hook.isKinematic = false;
    }

    void GoToPlayScene()
    {
        themeSource.clip = playtheme;
        themeSource.Play();
        themeSource.DOFade(1, 1);
        gameObject.SetActive(false);
    }

    public void ControlsButton()
    {
        // Toggles the panel by its current active state in the hierarchy.
        controlsPanel.SetActive(!controlsPanel.activeInHierarchy);
    }
}
