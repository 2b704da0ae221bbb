/*
 * Merges several probabilities into one with the pairwise Bayesian formula. Inputs above the
 * neutral 0.5 are folded into one side and inputs below it into the other, and the two sides are
 * merged at the end.
 */
using System;
using System.Collections;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.compute
{
	/// <summary>
	/// Computes the propability using a bayesian model. 
	/// </summary>
	/// <remarks>
	/// Version 6.1.4 no change
	/// </remarks>
	public class BayesianCalculator : Calculator
	{
		protected override double doComputeDoubles(ICollection values)
		{
			return Bayesian(values);
		}

		public static double Bayesian(double a, double b){
			// A 0.5 input returns the other value unchanged; for example a=0.5, b=0.8 gives
			// 0.4/(0.4+0.1)=0.8.
			return ( a*b ) / ( a*b + (1.0d-a)*(1.0d-b));
		}

		public static double Bayesian(ICollection values){
			double Good = .5;
			double Bad = .5;
			double prob=0.0d;
			foreach(object obj in values){
				if(obj is classifyer){
					prob = ((classifyer)obj).Probability;
				}else if(obj is double){
					prob = (double)(obj);
				}
				// Exactly 0.5 changes neither side.
				if( prob > .5d){
					Bad = Bayesian(Bad,prob);
				}else if( prob < .5d ){
					Good=  Bayesian(Good,prob);
				}else{				}
			}
			// For inputs 0.8 and 0.3, Bad=0.8 and Good=0.3, so the result is 0.24/(0.24+0.14),
			// about 0.63.
			return Bayesian(Bad,Good);
		}

		public static void test(){
			BayesianCalculator calc = new BayesianCalculator();
			ArrayList a = new ArrayList();
			a.Add(double.Parse(".50"));
			a.Add(double.Parse(".502"));
			System.Console.Out.WriteLine("Res ="+calc.compute(a));
		}
	}
}
