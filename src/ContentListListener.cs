/*
 * Callbacks from a content list: one when content is selected, one when its button is clicked.
 */
using UnityEngine;

public interface ContentListListener {
    void ContentSelected(BaseContent content);    
    void ButtonClicked(BaseContent content);
}
