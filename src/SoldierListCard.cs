/*
 * One training-queue slot. SetOpen shows or hides the lock. While the slot is open, SetArmsQueue
 * creates a SoldierTrainCard from the template on first use and passes it the queue, or destroys
 * the current card when given null.
 */
using CustomAssets.Scripts.View.Ui.SoldierProduction;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using Assets.CustomAssets.Scripts.Foundation.Common;

public class SoldierListCard : MonoBehaviour
{
    [SerializeField]
    protected SoldierTrainCard Card;
    [SerializeField]
    protected GameObject Lock;
    [SerializeField]
    protected Transform CardBox;
    private SoldierTrainCard _currentcard;
    private bool _isOpen;


    private void Start()
    {
    }

    public void SetOpen(bool value)
    {
        _isOpen = value;
        Lock.SetActive(!_isOpen);
    }

    public void SetArmsQueue(ArmyQueue paq)
    {
        // A closed slot ignores every call, including a null queue, so any existing card stays as
        // it is.
        if (!_isOpen)
        {
            return;
        }

        if (paq == null)
        {
            if (_currentcard != null)
            {
                Destroy(_currentcard.gameObject);
            }
            return;
        }
        if (_currentcard == null)
        {
            // The card is created only once and reused for later queues; only its data is
            // replaced.
            _currentcard = Card.AddChildAsLastSibling(CardBox);
        }
        _currentcard.SetQueue(paq);
    }
}
