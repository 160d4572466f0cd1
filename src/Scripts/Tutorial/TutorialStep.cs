/*
 * Base for tutorial steps: Show and Hide run Step's own logic first, then return the subclass's
 * DoShow or DoHide tween for Tutorial to sequence.
 */
using DG.Tweening;

public abstract class TutorialStep : Step
{
    public override Tween Show(bool isForwards)
    {
        base.Show(isForwards);
        return DoShow(isForwards);
    }

    public override Tween Hide(bool isForwards)
    {
        base.Hide(isForwards);
        return DoHide(isForwards);
    }

    protected abstract Tween DoShow(bool isForwards);

    protected abstract Tween DoHide(bool isForwards);
}
