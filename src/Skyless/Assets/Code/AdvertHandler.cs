using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code
{
    /// <summary>
    /// The title screen's advert: shows the advert image and opens its link when clicked.
    /// </summary>
    public class AdvertHandler : MonoBehaviour
    {
        public Image AdvertImage;
        public Button AdvertButton;

        private string _url;

        private void Awake()
        {
            AdvertButton.onClick.AddListener(OpenAdvert);
        }

        public void SetNewAdvert(Sprite image, string url)
        {
            _url = url;
            AdvertImage.sprite = image;
            gameObject.SetActive(true);
        }

        private void OpenAdvert()
        {
            if (!string.IsNullOrEmpty(_url))
            {
                Application.OpenURL(_url);
            }
        }
    }
}
