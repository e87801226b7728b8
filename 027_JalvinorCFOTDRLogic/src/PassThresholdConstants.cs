namespace Jalvinor.CF.OTDR.Logic
{
    public class PassThresholdConstants
    {
        #region EventThreshold Constants

        // 
        // Reflective Event Class Bounds
        //
        public const float MAX_REFL_EVENT_LOSS = 3;        //+X.X dB
        public const float MIN_REFL_EVENT_LOSS = .05f;     //0.XX dB
        public const float DEFAULT_REFL_EVENT_LOSS = .75f; //0.XX dB

        //
        // Non-Reflective Event Class Bounds
        //
        public const float MAX_NONREFL_EVENT_LOSS = 3;      //+X.X dB
        public const float MIN_NONREFL_EVENT_LOSS = .05f;   //0.XX  dB
        public const float DEFAULT_NONREFL_EVENT_LOSS = .3f; //0.XX  dB

        #endregion

        #region EventThreshold Reflectance Constants
        //
        // Single Mode Threshold Reflectance Class Bounds
        // 
        public const float MIN_SM_REFLECTANCE = -65;
        public const float MAX_SM_REFLECTANCE = -20;
        public const float DEFAULT_SM_REFLECTANCE = -35;
        //
        // Multi-Mode Threshold Reflectance Class Bounds
        // 
        public const float MIN_MM_REFLECTANCE = -45;
        public const float MAX_MM_REFLECTANCE = -15;
        public const float DEFAULT_MM_REFLECTANCE = -22;

        #endregion

        #region EventThreshold Link Threshold Constants
        //
        // Link Loss Threshold Constants 
        // 
        public const float MIN_LINK_LOSS = 0;
        public const float MAX_LINK_LOSS = 35;
        public const float DEFAULT_LINK_LOSS = 0;

        //
        // Link ORL Threshold Constants 
        // 
        public const float MIN_LINK_ORL = 20;
        public const float MAX_LINK_ORL = 65;
        public const float DEFAULT_LINK_ORL = 25;

        #endregion
    }
}
