namespace Infrastructure.Services
{
    /// <summary>
    /// The model the control panel works on, kept for the parts that are handed no reference to
    /// it (the model's own handlers read the last checkbox state through it).
    /// </summary>
    public static class ModelRepository
    {
        public static Model Data { get; private set; }

        /// <summary>
        /// Takes the model the control panel shows; null leaves no model.
        /// </summary>
        public static void InitilizeData(Model data)
        {
            Data = data;
        }

        /// <summary>
        /// The state of the checkbox last clicked in a host's database or table list
        /// (IModel.LastCheckBoxState); false without a model.
        /// </summary>
        public static bool LastCheckState
        {
            get { return Data != null && Data.LastCheckBoxState; }
        }
    }
}
