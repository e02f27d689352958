using UnityEngine;
using NORDETRO.Utils;

namespace NORDETRO.Screens
{
    /// <summary>
    /// Base of every screen. Screens sit on the GameManager's object, which hands each its type
    /// and calls Show and Hide as it switches between them.
    /// </summary>
    public class BaseScreen : MonoBehaviour
    {
        protected GameManager gameManager;

        private GameManager.GameScreenType screenType;

        public virtual void Awake()
        {
            gameManager = GetComponent<GameManager>();
        }

        public virtual void Show(GameManager.GameScreenType prevScreenType)
        {
        }

        public virtual void Hide(GameManager.GameScreenType nextScreenType, float duration = .5f)
        {
        }

        public void SetScreenType(GameManager.GameScreenType type)
        {
            screenType = type;
        }

        public GameManager.GameScreenType GetScreenType()
        {
            return screenType;
        }
    }
}
