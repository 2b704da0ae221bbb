/*
 * Holds the outcome of one analysis: the probability, the final tokens, the full ClassifyerMatrix
 * and a settable HREFS list. The constructor that takes only the matrix leaves probability and
 * final tokens unset, and the internal setters fill them in later.
 */
using System.Collections;
using System.Text;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.compute
{
    public class analyseResult
    {
        protected double _probability;
        protected IList _finalTokens;
        protected ClassifyerMatrix _allTokens;

        public analyseResult (ClassifyerMatrix allTokens)
        {
            // -1 marks a probability that has not been set yet.
            _probability = -1;
            _allTokens = allTokens;
            _finalTokens = null;
        }

        internal void setPropability(double probability)
        {
            this._probability = probability;
        }
        internal void setFinalTokens(IList finalTokens)
        {
            this._finalTokens = finalTokens;
        }

        public analyseResult(double probability, IList finalTokens, ClassifyerMatrix allTokens )
        {
            this._probability = probability;
            this._allTokens = allTokens;
            this._finalTokens = finalTokens;
        }
        public double Probability
        {
            get { return this._probability; }
        }
        public IList Final
        {
            get { return this._finalTokens; }
        }
        public ClassifyerMatrix AllTokens
        {
            get { return this._allTokens; }
        }

        protected IList _HREFS;
        public IList HREFS
        {
            get { return this._HREFS; }
            set { this._HREFS = value; }
        }

        /// <summary>
        /// the features found - propability > 0.5 and strongly negativ
        /// </summary>
        public IList Features
        {
            get
            {
                IList ret = new ArrayList();
                // Enumerating the matrix sorts its polarity list first, so features come out in
                // polarity order.
                foreach (classifyer token in this._allTokens)
                {
                    // Both conditions must hold: a negative BIAS and a probability above 0.5.
                    if ((token.BIAS < 0) && (token.Probability > 0.5))
                    {
                        ret.Add(token);
                    }
                }
                return ret;
            }
        }

        public string TokensToString()
        {
            StringBuilder sb = new StringBuilder();
            // Null final tokens give an empty string. Otherwise each token is followed by a comma,
            // the last one included.
            if (this._finalTokens != null)
            {
                foreach (classifyer tok in this._finalTokens)
                {
                    sb.Append(tok.ToString());
                    sb.Append(",");
                }
            }
            return sb.ToString();
        }
    }
}
