/*
 * Base for bazaar buy and use actions: each subclass implements PerformAcquisition, and Execute
 * runs it as a coroutine hosted by the menu controller.
 */
using System.Collections;
using UnityEngine;

public abstract class BazaarAcquisitionStrategy
{
    protected BazaarContentWrapper  _contentSelected;
    protected MenuBazaarController  _controller;
    protected bool                  _ignoreQueue;

    public BazaarAcquisitionStrategy(MenuBazaarController controller, BazaarContentWrapper  contentSelected, bool ignoreQueue)
    {
        _controller = controller;
        _contentSelected = contentSelected;
        _ignoreQueue = ignoreQueue;
    }

    public void Execute()
    {
        _controller.StartCoroutine(PerformAcquisition());
    }

    protected abstract IEnumerator PerformAcquisition();
}
