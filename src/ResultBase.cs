/*
 * Base for result screens: each enable runs the subclass colour hook, then recolours only the
 * active child transforms.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ResultBase : MenuBase
{
    protected override void OnEnable()
    {
        base.OnEnable();

        ChangeUIColor();

        UIColorController.UpdateLayoutColor(GetComponentsInChildren<Transform>());
    }

    //色などを変更する時に使用
    protected abstract void ChangeUIColor();

    public abstract void OnButtonTweet();
}
