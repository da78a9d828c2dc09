/*
 * Carousel that slides _movingObject sideways so that one of _selectableObjects sits at the
 * mover's parent origin. Dragging over _touchCollider moves the carousel with the pointer, with
 * rubber-banding past either end. On release, a quick swipe steps one item; otherwise the carousel
 * settles on the item nearest this transform's x. Settling goes through the SelectedIndex setter,
 * which tweens with the Go library and raises SelectedIndexChanged only when the index actually
 * changes.
 */
using UnityEngine;

public class SwipeSelector : MonoBehaviour
{
    private const float SwipeThresholdTime = 0.2f;		//	in seconds
    private const float SwipeThresholdDistance = 0.1f;	//	relative to screen width

    [SerializeField]
    private Collider _touchCollider;

    [SerializeField]
    private Transform _movingObject;

    [SerializeField]
    private Transform[] _selectableObjects;

    [SerializeField]
    private float _slideTime = 0.3f;

    private int _selectedIndex;

    private bool _isTouching;
    private float _touchStartTime;
    private Vector2 _touchStartPos;
    private Vector3 _moverStartPos;

    public event System.Action<int> SelectedIndexChanged;

    public int SelectedIndex
    {
        get
        {
            return _selectedIndex;
        }
        // An out-of-range value keeps the old index but still tweens back to it, so a swipe past
        // either end springs back without raising the event. For example, from index 0 a right
        // swipe asks for -1 and returns to item 0.
        set
        {
            int oldIndex = _selectedIndex;
            if (value >= 0 && value < _selectableObjects.Length)
            {
                _selectedIndex = value;
            }
            MoveTo(_selectedIndex);
            if (SelectedIndexChanged != null && oldIndex != _selectedIndex)
            {
                SelectedIndexChanged(_selectedIndex);
            }
        }
    }

	/// <summary>
	/// Parents the new item under the mover so it slides with the others, and appends it as the
	/// last index.
	/// </summary>
	public void Add(Transform pObject)
	{
		pObject.parent = _movingObject;
		var aList = new System.Collections.Generic.List<Transform>(_selectableObjects);
		aList.Add(pObject);
		_selectableObjects = aList.ToArray();
	}
	
	public void Add(Transform pObject, Vector3 pAtPosition)
	{
		Add(pObject);
		pObject.localPosition = pAtPosition;
	}
	
    #region Unity
    // Use this for initialization
    private void Start()
    {
        MoveTo(0);
    }

    // Update is called once per frame
    private void Update()
    {
        // A touch starts only when the pointer ray hits _touchCollider, and the drag updates only
        // while the pointer stays over it. Releasing anywhere ends the touch.
        if (Input.GetMouseButton(0))
        {
            RaycastHit aHit;
            Ray aRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(aRay, out aHit, float.MaxValue) && aHit.collider == _touchCollider)
            {
                if (!_isTouching)
                {
                    _isTouching = true;
                    BeginTouchAt(Input.mousePosition);
                }

                ContinueTouchAt(Input.mousePosition);
            }
        }
        else if (_isTouching)
        {
            _isTouching = false;
            EndTouchAt(Input.mousePosition);
        }
    }

    private void BeginTouchAt(Vector2 pPos)
    {
        // Stops any running slide so it does not fight the drag.
        Go.killAllTweensWithTarget(_movingObject);
        _touchStartPos = pPos;
        _moverStartPos = _movingObject.localPosition;
        _touchStartTime = Time.time;
    }

    private void ContinueTouchAt(Vector2 pPos)
    {
        // Visible world width of the orthographic camera, used to convert pixel movement into
        // world units. For example, size 5 on a 16:9 screen gives about 17.8.
        float viewWidth = 2 * Camera.main.orthographicSize * Screen.width / Screen.height;
        const float leftBorder = 0.0f;
        float rightBorder = -_selectableObjects[_selectableObjects.Length - 1].localPosition.x;
        Vector3 localPos = _moverStartPos + new Vector3((pPos.x - _touchStartPos.x) / Screen.width * viewWidth, 0, 0);
        // Movement past either limit runs at a third of the pointer speed. The limits are offset 0
        // and the offset that brings the last item to the origin; for example, 0.6 past the left
        // limit becomes 0.2.
        if (localPos.x > leftBorder)
        {
            localPos.x = (localPos.x - leftBorder) / 3;
        }
        else if (localPos.x < rightBorder)
        {
            localPos.x = rightBorder + (localPos.x - rightBorder) / 3;
        }
        _movingObject.localPosition = localPos;
    }

    private void EndTouchAt(Vector2 pPos)
    {
        // A swipe needs both a duration under 0.2 s and a distance of at least a tenth of the
        // screen width. On a 1000-pixel screen, 150 px rightward in 0.1 s gives 0.15 and selects
        // the previous item.
        float aTime = Time.time - _touchStartTime;
        float aDistance = (pPos.x - _touchStartPos.x) / Screen.width;

        bool aIsQuickSwipe = aTime < SwipeThresholdTime;
        bool aIsHorizontalSwipe = Mathf.Abs(aDistance) >= SwipeThresholdDistance;
        if (aIsQuickSwipe && aIsHorizontalSwipe)
        {
            if (aDistance > 0)
            {
                SelectedIndex -= 1;
            } else {
                SelectedIndex += 1;
            }
        }
        else
        {
            SelectedIndex = GetClosestIndexToPosition();
        }
    }

    /// <summary>
    /// Returns -1 when there are no items; the SelectedIndex setter rejects that value and leaves
    /// the index unchanged.
    /// </summary>
    int GetClosestIndexToPosition()
    {
        float aSelectionX = transform.position.x;
        float aMinDist = float.MaxValue;
        int aClosestIndex = -1;
        for(int i=0; i!=_selectableObjects.Length; ++i)
        {
            float aDist=Mathf.Abs(_selectableObjects[i].position.x - aSelectionX);
            if (aDist < aMinDist)
            {
                aClosestIndex = i;
                aMinDist = aDist;
            }
        }
        return aClosestIndex;
    }
    #endregion

    public void MoveTo(int pIndex)
    {
        Go.killAllTweensWithTarget(_movingObject);
        Go.to( _movingObject, _slideTime, 
            new GoTweenConfig().localPosition(
                GetOffsetFor(pIndex), false).setEaseType(GoEaseType.QuadOut));
    }

    public void SnapTo(int pIndex)
    {
        _movingObject.localPosition = GetOffsetFor(pIndex);
    }

    public void SlowMoveTo(int pIndex)
    {
        SlowMoveWithDelayTo(pIndex, 0.0f);
    }

    /// <summary>
    /// Runs for twice _slideTime (0.6 s by default), starting after pDelay seconds.
    /// </summary>
    public void SlowMoveWithDelayTo(int pIndex, float pDelay)
    {
        Go.killAllTweensWithTarget(_movingObject);
        Go.to( _movingObject, _slideTime * 2.0f, 
            new GoTweenConfig().localPosition(
                GetOffsetFor(pIndex), false).setEaseType(GoEaseType.QuadOut).setDelay(pDelay));
    }

    /// <summary>
    /// Negating the item's local position brings that item to the mover's parent origin.
    /// Out-of-range indices give zero.
    /// </summary>
    private Vector3 GetOffsetFor(int pIndex)
    {
        if (pIndex < 0 || pIndex >= _selectableObjects.Length)
        {
            return Vector3.zero;
        }
        return -_selectableObjects[pIndex].localPosition;
    }
}
