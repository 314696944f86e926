/*
 * Animates a numeric label towards a target amount; the owner calls Update with the current amount
 * every frame.
 */
using UnityEngine;

public class MoneyCounter {
    SpriteText label;
    int targetValue;

    int currentValue;
    bool updating;
    
    public MoneyCounter(SpriteText spriteText, int initialValue) {
        label = spriteText;
        label.Text = string.Empty;
        targetValue = initialValue;

        SetToTargetImmediately();

        updating = true;
    }

    void SetToTargetImmediately() {
        currentValue = targetValue;
        label.Text = currentValue.ToString();
    }

    public void Update(int newTargetValue) {
        targetValue = newTargetValue;
        
        if (updating) {
            int difference = Mathf.Abs(targetValue - currentValue);
            if (difference > 0) {
                float desiredSpeed = difference * 3;
                // Speed is three times the remaining gap per second, but at least 1 per call, so
                // the count slows near the target yet always reaches it. Example: going from 0 to
                // 100 with deltaTime 0.02 gives 6, then 11, because the int cast drops 11.64's
                // fraction.
                float speed = Mathf.Max(1, desiredSpeed * Time.deltaTime);
                currentValue = (int)Mathf.MoveTowards(currentValue, targetValue, speed);
                label.Text = currentValue.ToString();
            }
        }
    }
}
