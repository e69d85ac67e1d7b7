/*
 * Shows a popup of swipeable share cards, one per cell prefab, each built from a static
 * screenshot, a score and a link. ShowPopup creates the popup on top of the root canvas and keeps
 * it in a static field for HidePopup. Releasing a drag moves at most one card left or right, and
 * Update eases the content there over a short tween. Pressing a card locks the scroll, centres
 * that card, waits, snapshots it, shares the image with the link and plays the outro, which hides
 * the popup.
 */
using System.Collections;
using UnityEngine;
using Core.Audio;
using Core.Analytics;
using Core.i2;
using Core.Localisation;
using Core.Server;
using Core.Utils;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UI;

public class PopupShareMoment : BaseBehaviour
{
    public const string PREFAB_NAME = "Prefabs/PopUps/PopUpShareMoment";
    /// <summary>
    /// Seconds between a card press and its snapshot.
    /// </summary>
    public const float DELAY_BEFORE_SENDING_SHARE_MOMENT = 1;
    private const string ANIM_OUTRO = "Outro";
    private const float SCROLL_MOVEMENT_DURATION = 0.2f;
    /// <summary>
    /// Local units the content must move away from the current card before a release counts as a
    /// swipe.
    /// </summary>
    private const float SCROLL_DRAG_THRESHOLD = 80;
    private const string MENU_CANCEL = "MENU_CANCEL";
    private const string BUTTON_PRESSED_AUDIO = "BUTTON_POSITIVE";
    [SerializeField] private UnityEngine.UI.ScrollRect   m_scrollRect;
    [SerializeField] private GameObject[]                m_shareCellPrefabs;
    [SerializeField] private Transform                   m_scrollViewContent;
    [SerializeField] private UnityEngine.UI.HorizontalLayoutGroup   m_scrollViewLayoutGroup;
    [SerializeField] private RectTransform               m_viewPort;
    [SerializeField] private ShareMomentScrollView       m_scrollViewMessageHandler;


    private Texture2D                           m_textureToPost;
    private int                                 m_score; 
    private string                              m_shareLink;
    private ShareCell[]                         m_shareCells;
	private int                                 m_currentCell;
    private float                               m_movementStartX;
    private float                               m_movementDeltaX;
    private float                               m_movementDuration;
    private float                               m_movementTime;
    private bool                                m_isMoving;

    protected override void OnDestroy()
    {
        // The cancel sound plays on every destroy, whether it comes from an outside press or from
        // the outro.
        MonoSingleton<AudioManager>.Instance.PlayOneShot( MENU_CANCEL, (int)AudioManager.Channels.EFFECTS );
    }

    // Update is called once per frame
    protected override void Update()
    {
        MoveUpdate();
    }

    private void Initialize( int score, string shareLink )
    {
        m_shareLink         = shareLink;
        m_score             = score;
		int shareCellCount  = m_shareCellPrefabs.Length;
        m_shareCells        = new ShareCell[shareCellCount];

        for (int i = 0; i < shareCellCount; i++) {
            GameObject prefab = m_shareCellPrefabs[i];
            // Cells are parented to the scroll content in prefab order, so index i matches
            // m_shareCells[i] and the layout order.
            GameObject instantiatedCell = Instantiate(prefab, m_scrollViewContent);
            ShareCell targetShareCell = instantiatedCell.GetComponentInChildren<ShareCell>();
            // Each cell gets the static screenshot from SetScreenShot, so that must run before
            // ShowPopup.
            targetShareCell.Init(this, i, s_inGameScreenShot, m_score, m_shareLink);
            m_shareCells[i] = targetShareCell;
        }

        // Padding of half the spare viewport width centres the first and last cards at the ends of
        // the scroll; a viewport 1000 wide with a card 600 wide gives 200. At least one cell
        // prefab is needed, since both lines read cells.
        m_scrollViewLayoutGroup.padding.left = (int) ((m_viewPort.rect.width - ((RectTransform)m_shareCells[0].transform).rect.width)/2);
        m_scrollViewLayoutGroup.padding.right = (int) ((m_viewPort.rect.width - ((RectTransform)m_shareCells[shareCellCount - 1].transform).rect.width)/2);
        m_currentCell = 0;
        m_isMoving = false;
        m_scrollViewMessageHandler.Init(EndDrag);
    }

    private float CentreOfShareCell(int n)
    {
        // An out-of-range index is clamped to a real cell.
        n = Mathf.Clamp(n, 0, m_shareCells.Length - 1);
        float cumWidth = 0;
        // Sums the widths of the cards before n, which is how far the content must shift left to
        // bring card n to where card 0 sits at x 0; for widths of 600 and 600, n 1 gives 600.
        for (int i=0; i<n; ++i)
        {
            cumWidth += ((RectTransform)m_shareCells[i].transform).rect.width;
        }
        return cumWidth;
    }

    private void EndDrag()
    {
        float pos = 0.0f - CentreOfShareCell( m_currentCell );
        Vector3 loc = m_scrollViewContent.localPosition;

        float x = loc.x;
        // A release within the threshold of the current card's position eases back to that card.
        if ( ( Mathf.Abs( x - pos ) ) < SCROLL_DRAG_THRESHOLD )
        {
            MoveToCell( m_currentCell );
            return;
        }

        // Content left of the target means the drag went toward later cards, so the popup steps
        // one card forward but never past the last, however long the drag. For example, a release
        // at x -150 on card 0 is more than 80 below 0, so it moves to card 1.
        if ( x < pos )
        {
            if (m_currentCell < m_shareCells.Length - 1)
            {
                ++m_currentCell;
                MoveToCell(m_currentCell);
            }
            return;
        }

        if ( x > pos )
        {
            if (m_currentCell > 0)
            {
                --m_currentCell;
                MoveToCell(m_currentCell);
            }
            return;
        }
    }

    private void SnapToCell( int cellNum )
    {
        // Puts the content straight on the current card and zeroes the ScrollRect velocity so
        // inertia does not carry it on.
        float pos = 0.0f - CentreOfShareCell( m_currentCell );
        var loc = m_scrollViewContent.localPosition;
        loc.x = pos;
        m_scrollViewContent.localPosition = loc;
        m_scrollRect.velocity = Vector2.zero;
    }

    private void MoveToCell( int cellNum )
    {
        float pos = 0.0f - CentreOfShareCell( m_currentCell );
        var loc = m_scrollViewContent.localPosition;
        m_movementStartX = loc.x;
        m_movementDeltaX = pos - m_movementStartX;
        m_movementDuration = SCROLL_MOVEMENT_DURATION;
        m_movementTime = 0.0f;
        m_isMoving = true;
        // Velocity is cleared so ScrollRect inertia does not fight the tween.
        m_scrollRect.velocity = Vector2.zero;
    }

    void MoveUpdate()
    {
        if ( m_isMoving )
        {
            m_movementTime += Time.deltaTime;

            // Once the duration has passed, the content is set exactly on the target and the
            // motion stops.
            if ( m_movementTime >= m_movementDuration )
            {
                PositionScrollX( m_movementStartX + m_movementDeltaX );
                m_isMoving = false;
                m_scrollRect.velocity = Vector2.zero;
                return;
            }

            float s  = m_movementTime;
            s        /= m_movementDuration;

            // Quadratic ease-out, start plus delta times s(2 - s): the content moves fast at first
            // and slows to zero speed at the target. With a start of 0 and a delta of -600, s 0.5
            // gives -450.
            float y= ( -m_movementDeltaX * s ) * ( s - 2.0f ) + m_movementStartX;

            PositionScrollX( y );
        }
    }

    private void PositionScrollX(float x)
    {
        Vector3 l = m_scrollViewContent.localPosition;
        l.x = x;
        m_scrollViewContent.localPosition = l;
    }


    // The hacky way we are passing in a texture to share, because we have no dependancy injection etc.
    private static Texture2D                    s_inGameScreenShot;
    public static void SetScreenShot( Texture2D texture )
    {
        s_inGameScreenShot = texture;
    }

    private void Share()
    {
        string shareLink = m_shareLink;
        if( string.IsNullOrEmpty( shareLink ) )
        {
            // An empty link is replaced by a fixed gallery address.
            shareLink = "https://gallery.example/index.html";
        }

        NativeShare.PostImage(shareLink, m_textureToPost);
        Dispatcher.SendEvent("score", "score", m_score);
    }

    private IEnumerator RenderCellSnapShot( RectTransform cell )
    {
        // Waiting for the end of the frame lets the UI finish drawing before the snapshot is
        // taken.
        yield return new WaitForEndOfFrame();

        SnapShot.TakeCanvasSnapshot(cell, (Texture2D texture2d) =>
        {
            // Sharing runs inside the snapshot callback, so the texture is set before Share reads
            // it.
            m_textureToPost = texture2d;
            Share();
        });
    }

    private static GameObject                   s_popupGameObject;

    public static PopupShareMoment ShowPopup( int score, string shareLink )
    {
        GameObject popupPrefab       = Resources.Load( PREFAB_NAME ) as GameObject;

        GameObject popupGameObject   = Instantiate( popupPrefab, ScreenManager.Instance.GetCanvas().transform );
        // Being the last sibling draws the popup above the canvas's other children.
        popupGameObject.transform.SetAsLastSibling();
        // Kept in a static field so HidePopup can find it; a second ShowPopup replaces the
        // reference.
        s_popupGameObject = popupGameObject;

        PopupShareMoment popup       = popupGameObject.GetComponent<PopupShareMoment>();
        popup.Initialize( score, shareLink );
        
        return popup;
    }

    public static void HidePopup()
    {
        if ( s_popupGameObject != null )
        {
            Destroy( s_popupGameObject );
            s_popupGameObject = null;
        }
    }

    public void PressedCell( int index )
    {
        // A press already waiting for its snapshot disabled the scroll; a second one shares nothing more.
        if ( !m_scrollRect.enabled )
        {
            return;
        }
        MonoSingleton<AudioManager>.Instance.PlayOneShot( BUTTON_PRESSED_AUDIO, (int)AudioManager.Channels.EFFECTS );
        ShareCell target = m_shareCells[index];
        var scrollRoot = m_scrollRect.content;
        var scrollViewport = m_scrollRect.viewport;
        var cellTransform = target.transform as RectTransform;
        // Disabling the scroll stops dragging during the delay and marks the press as taken.
        m_scrollRect.enabled = false;
        var loc = scrollRoot.localPosition;
        var cpos = cellTransform.localPosition;

        // Shifts the content so the pressed card's x lands at half the viewport width; a card at x
        // 1300 in a viewport 1000 wide gives content x -800.
        loc.x = -(cpos.x - scrollViewport.rect.width / 2);
        scrollRoot.localPosition = loc;

        StartCoroutine( SendSharedImageAfterDelay(target) );
    }

    private IEnumerator SendSharedImageAfterDelay(ShareCell shareCell)
    {
        yield return new WaitForSeconds(DELAY_BEFORE_SENDING_SHARE_MOMENT);

        yield return RenderCellSnapShot( shareCell.PartOfCellToBeRendered() );

        AnimateOut();
    }

    public void PressedOutSide()
    {
        // Destroys this object at once, without the outro.
        Destroy( gameObject );
    }

    public void AnimateOut()
    {
        // Without a UIAnimator nothing plays and the popup stays open.
        var animator = GetComponent< UIAnimator >();
        if ( animator != null )
        {
            // HidePopup runs when the outro ends and destroys the object stored by ShowPopup.
            animator.PlayAnimation( ANIM_OUTRO, HidePopup );
        }
    }
}
