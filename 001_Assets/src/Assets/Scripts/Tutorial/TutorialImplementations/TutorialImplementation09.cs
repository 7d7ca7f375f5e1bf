namespace TimeManagerEngine
{
    /// <summary>   A tutorial implementation 09. </summary>
    public class TutorialImplementation09 : TutorialImplementation
    {
        #region PRIVATE FIELDS

        /// <summary>   Number of resources pickeds. </summary>
        private int resourcesPicked;

        #endregion PRIVATE FIELDS

        #region METHODS: PUBLIC

        /// <summary> Executes the action queue button clicked action. </summary>
        /// <param name="btn">  The button. </param>
        public void OnActionQueueButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            ++resourcesPicked;
            // Only the third pick advances. Later clicks push the count past 3 and never call Next
            // again.
            if (resourcesPicked == 3)
            {
                Next();
            }
        }

        /// <summary> Handler, called when the action dequeu button clicked. </summary>
        /// <param name="btn">    The button. </param>
        public void OnActionDequeuButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            // Every dequeue click advances, with no counting.
            Next();
        }

        #endregion METHODS: PUBLIC
    }
}
