/*
 * Holds a named set of five probability thresholds and a flag for using feature summaries.
 * createStateFor picks one of three presets by comparing a database probability with 0.5 and 0.9.
 * applyNewState copies another instance's values into this one in place, so anything holding this
 * reference sees the new preset.
 */
using System;
using _veltavo.org.util;

namespace renraVia.org.JMController.analysing {
    public class featureEarlyPropabState {
        String _name;
        /// <summary>
        /// These are public, mutable defaults, which only the name-only constructor leaves
        /// unchanged.
        /// </summary>
        public double PROB80 = 0.8;
        public double PROB85 = 0.85;
        public double PROB90 = 0.9;
        public double PROB95 = 0.95;
        public double PROB99 = 0.99;
        private bool _useSummary;

        public featureEarlyPropabState(String name,
                double p80 /*=0.8*/, double p85/*=0.85*/, double p90/*=0.9*/, double p95/*=0.95*/, double p99/*=0.99*/,
                bool useSummary) {
            this._name = name;
            this.PROB80 = p80;
            this.PROB85 = p85;
            this.PROB90 = p90;
            this.PROB95 = p95;
            this.PROB99 = p99;
            this._useSummary = useSummary;            
        }

       /// <summary>
       /// The thresholds keep their field defaults of 0.8 through 0.99, and summary use is on.
       /// </summary>
       public featureEarlyPropabState(String name){
            this._name = name;
            this._useSummary = true;            
        }

        public String Name {
            get{ return _name; }   
        }

        public bool UseFeatureSummary {
            get { return _useSummary; }
        }
        
        
        /// <summary>
        /// The incoming Name is logged before copying, so aState must not be null.
        /// </summary>
        public void applyNewState(featureEarlyPropabState aState){
            Logger.log("featureEarlyPropabState : applyNewState " + aState.Name);
            this._name = aState._name;
            this.PROB80 = aState.PROB80;
            this.PROB85 = aState.PROB85;
            this.PROB90 = aState.PROB90;
            this.PROB95 = aState.PROB95;
            this.PROB99 = aState.PROB99;
            this._useSummary = aState._useSummary;
        }

        public static featureEarlyPropabState createStateFor(double databaseProbability) {
            // For example, 0.5 is not below 0.5, so it yields Moderate, and 0.9 yields Strong; NaN
            // fails both comparisons and also yields Strong.
            if (databaseProbability < 0.5){
                // Neutral
                return new featureEarlyPropabState("Neutral", 0.5, 0.55, 0.6, 0.65, 0.75, false);
            }else if (databaseProbability < 0.9){
                // Moderate
                return new featureEarlyPropabState("Moderate", 0.65, 0.7, 0.75, 0.8, 0.9, true);
            }else {
                // Strong
                return new featureEarlyPropabState("Strong");
            }
        }
    }
}
