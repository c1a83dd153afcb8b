namespace BaseFrame
{
    /// <summary>
    /// Receives the progress of a loading run (data tables, patch files): started, a step from 0
    /// to 1, finished.
    /// </summary>
    public interface ILoadingStepper
    {
        void StartLoading();
        void SetLoadingStep(float value);
        void FinishLoading();
    }
}
