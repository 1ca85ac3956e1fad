/*
 * Computes the discharge through the selected outlet structure's outfall pipe for one riser
 * water-surface elevation, takes the smaller of an inlet-control flow and an outlet-control flow,
 * and records the result in row Iteration of CulvertDischarge. Inlet control uses a fifth-order
 * polynomial in Q/(Diameter·PipeWidth^1.5), solved by Newton iteration, with separate low-head,
 * transition and high-head forms; shape, material and inlet configuration pick its coefficients.
 * Outlet control is an energy balance against a tailwater level. That level is zero, a constant
 * elevation, or a normal depth solved in a trapezoidal channel for the flow
 * QSumControls[Iteration], and the flow area comes from the PipeDepthAreaPerimeter table. Calls
 * need to run in Iteration order, because the channel-depth solve starts from the depth stored in
 * row Iteration − 1. The return value is the per-barrel flow times the barrel count, while
 * CulvertDischarge keeps the per-barrel flow.
 */
namespace StormQ2_Dev2
{
    using OxyPlot;
    using OxyPlot.Axes;
    using OxyPlot.Series;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WPFOutletStructure.xaml
    /// </summary>
    public partial class OutletStructure
    {
        /// <summary>
        /// RiserWS is the headwater elevation that drives both controls. Iteration picks the
        /// CulvertDischarge row and the QSumControls entry used as the flow through the outlet, so
        /// both must have at least Iteration + 1 rows or entries.
        /// </summary>
        public double CulvertFlowSave(double RiserWS, double PondWS, int Write, int Iteration)
        {
            // The structure comes from the list box's current selection, not from an argument, so
            // the selection has to point at the structure being routed when this runs.
            var ProjectOutlet = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex];

            // These three strings pick the coefficient set in the switch below. C# string switches
            // match exactly and case-sensitively, and a null string goes to default, so any other
            // spelling falls to the default coefficients.
            string PipeGeometry = ProjectOutlet.OutfallPipeShape;
            string PipeMaterial = ProjectOutlet.OutfallPipeMaterial;
            string OutletPipeConfiguration = ProjectOutlet.OutfallInletConfiguration;

            double C;
            double D;
            double E;
            double J;
            double K;
            double N;

            // Diameter and PipeWidth both come from OutfallDiameter, so the scaling term
            // Q/(Diameter·PipeWidth^1.5) reduces to Q/Diameter^2.5. For a 2 ft pipe with Q = 10
            // cfs that is 10/5.657 ≈ 1.77.
            var Diameter = Convert.ToDouble(ProjectOutlet.OutfallDiameter);
            var PipeWidth = Convert.ToDouble(ProjectOutlet.OutfallDiameter);
            // HeadDifferential is measured from this same invert. The opposite end of the pipe
            // lies OutletPipeLength·S0 lower, and that lower invert is the datum for every
            // tailwater depth below.
            var DownstreamInvert = Convert.ToDouble(ProjectOutlet.OutfallInvert);
            // Gravitational acceleration in ft/s², in the same US units as the 1.49 Manning factor
            // used in the channel solve.
            var g = 32.2;
            // Headwater depth above the invert, compared later with multiples of PipeWidth to
            // choose the inlet-control form.
            var HeadDifferential = RiserWS - Convert.ToDouble(ProjectOutlet.OutfallInvert);
            var QOGuess = 1.0;
            // F starts far from zero so each Newton loop runs at least once. The loops stop on |F|
            // alone and have no pass limit.
            var F = 100000.0;
            var Fprime = 0.0;

            double A = (0.25) * Math.PI * Math.Pow(Convert.ToDouble(ProjectOutlet.OutfallDiameter), 2);
            // S0 is the pipe slope. It appears in the inlet polynomial's slope term and lowers
            // DownstreamInvert by OutletPipeLength·S0 to get the pipe's lower end.
            double S0 = Convert.ToDouble(ProjectOutlet.OutfallSlope);
            double Hy;
            double Hz;
            // Hy goes into the outlet-control loss sum A3, Hz scales the slope term inside the
            // inlet polynomial, and C, D, E, J, K, N are the polynomial coefficients; D here is a
            // coefficient, not the diameter. Every default at each level (non-circular shape,
            // unlisted material, unlisted configuration) gets the same set as concrete with a
            // square edge and headwall.
            switch (PipeGeometry)
            {
                case "Circular":
                    switch (PipeMaterial)
                    {
                        case "Concrete":
                            switch (OutletPipeConfiguration)
                            {
                                case "Square Edge with Headwall":
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.087483;
                                    D = 0.706578;
                                    E = -0.253295;
                                    J = 0.0667001;
                                    K = -0.00661651;
                                    N = 0.000250619;
                                    break;
                                case "Grooved End Projecting":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.108786;
                                    D = 0.662381;
                                    E = -0.233801;
                                    J = 0.0579585;
                                    K = -0.0055789;
                                    N = 0.000205052;
                                    break;
                                case "Grooved End in Headwall":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.114099;
                                    D = 0.653562;
                                    E = -0.233615;
                                    J = 0.0597723;
                                    K = -0.00616338;
                                    N = 0.000242832;
                                    break;
                                case "Beveled Edge (1:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.063343;
                                    D = 0.766512;
                                    E = -0.316097;
                                    J = 0.0876701;
                                    K = -0.009836951;
                                    N = 0.00041676;
                                    break;
                                case "Beveled Edge (1.5:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.08173;
                                    D = 0.698353;
                                    E = -0.253683;
                                    J = 0.065125;
                                    K = -0.0071975;
                                    N = 0.000312451;
                                    break;
                                case "Mitered to Conform to Slope":
                                    // Mitered inlets use Hz = −0.7, so the slope term Hz·S0 lowers
                                    // the polynomial's target instead of raising it as the +0.5
                                    // entries do.
                                    Hy = 0.7;
                                    Hz = -0.7;
                                    C = 0.107137;
                                    D = 0.757789;
                                    E = -0.361462;
                                    J = 0.1233932;
                                    K = -0.01606422;
                                    N = 0.00076739;
                                    break;
                                case "End Section":
                                    Hy = 0.4;
                                    Hz = 0.5;
                                    C = 0.120659;
                                    D = 0.630768;
                                    E = -0.218423;
                                    J = 0.0591815;
                                    K = -0.00599169;
                                    N = 0.000229287;
                                    break;
                                default:
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.087483;
                                    D = 0.706578;
                                    E = -0.253295;
                                    J = 0.0667001;
                                    K = -0.00661651;
                                    N = 0.000250619;
                                    break;
                            }
                            break;
                        // Corrugated steel, aluminum and PE share one set per configuration. For a
                        // square edge it differs from the concrete set; for the beveled and
                        // mitered cases it is the same as concrete.
                        case "Corrugated Steel":
                            switch (OutletPipeConfiguration)
                            {
                                case "Square Edge with Headwall":
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.167433;
                                    D = 0.538595;
                                    E = -0.149374;
                                    J = 0.0391543;
                                    K = -0.00343974;
                                    N = 0.000115882;
                                    break;
                                case "Thin Edge Projecting":
                                    Hy = 0.9;
                                    Hz = 0.5;
                                    C = 0.187321;
                                    D = 0.56771;
                                    E = -0.156544;
                                    J = 0.0447052;
                                    K = -0.00343602;
                                    N = 0.000089661;
                                    break;
                                case "Beveled Edge (1:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.063343;
                                    D = 0.766512;
                                    E = -0.316097;
                                    J = 0.0876701;
                                    K = -0.009836951;
                                    N = 0.00041676;
                                    break;
                                case "Beveled Edge (1.5:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.08173;
                                    D = 0.698353;
                                    E = -0.253683;
                                    J = 0.065125;
                                    K = -0.0071975;
                                    N = 0.000312451;
                                    break;
                                case "Mitered to Conform to Slope":
                                    Hy = 0.7;
                                    Hz = -0.7;
                                    C = 0.107137;
                                    D = 0.757789;
                                    E = -0.361462;
                                    J = 0.1233932;
                                    K = -0.01606422;
                                    N = 0.00076739;
                                    break;
                                // An unlisted configuration here falls back to the concrete
                                // square-edge set, not to this material's own square-edge row.
                                default:
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.087483;
                                    D = 0.706578;
                                    E = -0.253295;
                                    J = 0.0667001;
                                    K = -0.00661651;
                                    N = 0.000250619;
                                    break;
                            }
                            break;
                        case "Corrugated Aluminum":
                            switch (OutletPipeConfiguration)
                            {
                                case "Square Edge with Headwall":
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.167433;
                                    D = 0.538595;
                                    E = -0.149374;
                                    J = 0.0391543;
                                    K = -0.00343974;
                                    N = 0.000115882;
                                    break;
                                case "Thin Edge Projecting":
                                    Hy = 0.9;
                                    Hz = 0.5;
                                    C = 0.187321;
                                    D = 0.56771;
                                    E = -0.156544;
                                    J = 0.0447052;
                                    K = -0.00343602;
                                    N = 0.000089661;
                                    break;
                                case "Beveled Edge (1:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.063343;
                                    D = 0.766512;
                                    E = -0.316097;
                                    J = 0.0876701;
                                    K = -0.009836951;
                                    N = 0.00041676;
                                    break;
                                case "Beveled Edge (1.5:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.08173;
                                    D = 0.698353;
                                    E = -0.253683;
                                    J = 0.065125;
                                    K = -0.0071975;
                                    N = 0.000312451;
                                    break;
                                case "Mitered to Conform to Slope":
                                    Hy = 0.7;
                                    Hz = -0.7;
                                    C = 0.107137;
                                    D = 0.757789;
                                    E = -0.361462;
                                    J = 0.1233932;
                                    K = -0.01606422;
                                    N = 0.00076739;
                                    break;
                                default:
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.087483;
                                    D = 0.706578;
                                    E = -0.253295;
                                    J = 0.0667001;
                                    K = -0.00661651;
                                    N = 0.000250619;
                                    break;
                            }
                            break;
                        // PVC and smooth HDPE use the concrete square-edge set for a square edge.
                        // PVC has no thin-edge or grooved case, so those choices reach its
                        // default.
                        case "PVC":
                            switch (OutletPipeConfiguration)
                            {
                                case "Square Edge with Headwall":
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.087483;
                                    D = 0.706578;
                                    E = -0.253295;
                                    J = 0.0667001;
                                    K = -0.00661651;
                                    N = 0.000250619;
                                    break;
                                case "Beveled Edge (1:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.063343;
                                    D = 0.766512;
                                    E = -0.316097;
                                    J = 0.0876701;
                                    K = -0.009836951;
                                    N = 0.00041676;
                                    break;
                                case "Beveled Edge (1.5:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.08173;
                                    D = 0.698353;
                                    E = -0.253683;
                                    J = 0.065125;
                                    K = -0.0071975;
                                    N = 0.000312451;
                                    break;
                                case "Mitered to Conform to Slope":
                                    Hy = 0.7;
                                    Hz = -0.7;
                                    C = 0.107137;
                                    D = 0.757789;
                                    E = -0.361462;
                                    J = 0.1233932;
                                    K = -0.01606422;
                                    N = 0.00076739;
                                    break;
                                default:
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.087483;
                                    D = 0.706578;
                                    E = -0.253295;
                                    J = 0.0667001;
                                    K = -0.00661651;
                                    N = 0.000250619;
                                    break;
                            }
                            break;
                        case "Smooth HDPE":
                            switch (OutletPipeConfiguration)
                            {
                                case "Square Edge with Headwall":
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.087483;
                                    D = 0.706578;
                                    E = -0.253295;
                                    J = 0.0667001;
                                    K = -0.00661651;
                                    N = 0.000250619;
                                    break;
                                case "Beveled Edge (1:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.063343;
                                    D = 0.766512;
                                    E = -0.316097;
                                    J = 0.0876701;
                                    K = -0.009836951;
                                    N = 0.00041676;
                                    break;
                                case "Beveled Edge (1.5:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.08173;
                                    D = 0.698353;
                                    E = -0.253683;
                                    J = 0.065125;
                                    K = -0.0071975;
                                    N = 0.000312451;
                                    break;
                                case "Thin Edge Projecting":
                                    Hy = 0.9;
                                    Hz = 0.5;
                                    C = 0.187321;
                                    D = 0.56771;
                                    E = -0.156544;
                                    J = 0.0447052;
                                    K = -0.00343602;
                                    N = 0.000089661;
                                    break;
                                case "Mitered to Conform to Slope":
                                    Hy = 0.7;
                                    Hz = -0.7;
                                    C = 0.107137;
                                    D = 0.757789;
                                    E = -0.361462;
                                    J = 0.1233932;
                                    K = -0.01606422;
                                    N = 0.00076739;
                                    break;
                                default:
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.087483;
                                    D = 0.706578;
                                    E = -0.253295;
                                    J = 0.0667001;
                                    K = -0.00661651;
                                    N = 0.000250619;
                                    break;
                            }
                            break;
                        case "Corrugated PE":
                            switch (OutletPipeConfiguration)
                            {
                                case "Square Edge with Headwall":
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.167433;
                                    D = 0.538595;
                                    E = -0.149374;
                                    J = 0.0391543;
                                    K = -0.00343974;
                                    N = 0.000115882;
                                    break;
                                case "Thin Edge Projecting":
                                    Hy = 0.9;
                                    Hz = 0.5;
                                    C = 0.187321;
                                    D = 0.56771;
                                    E = -0.156544;
                                    J = 0.0447052;
                                    K = -0.00343602;
                                    N = 0.000089661;
                                    break;
                                case "Beveled Edge (1:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.063343;
                                    D = 0.766512;
                                    E = -0.316097;
                                    J = 0.0876701;
                                    K = -0.009836951;
                                    N = 0.00041676;
                                    break;
                                case "Beveled Edge (1.5:1)":
                                    Hy = 0.2;
                                    Hz = 0.5;
                                    C = 0.08173;
                                    D = 0.698353;
                                    E = -0.253683;
                                    J = 0.065125;
                                    K = -0.0071975;
                                    N = 0.000312451;
                                    break;
                                case "Mitered to Conform to Slope":
                                    Hy = 0.7;
                                    Hz = -0.7;
                                    C = 0.107137;
                                    D = 0.757789;
                                    E = -0.361462;
                                    J = 0.1233932;
                                    K = -0.01606422;
                                    N = 0.00076739;
                                    break;
                                default:
                                    Hy = 0.5;
                                    Hz = 0.5;
                                    C = 0.087483;
                                    D = 0.706578;
                                    E = -0.253295;
                                    J = 0.0667001;
                                    K = -0.00661651;
                                    N = 0.000250619;
                                    break;
                            }
                            break;
                        default:
                            Hy = 0.5;
                            Hz = 0.5;
                            C = 0.087483;
                            D = 0.706578;
                            E = -0.253295;
                            J = 0.0667001;
                            K = -0.00661651;
                            N = 0.000250619;
                            break;
                    }
                    break;
                default:
                    Hy = 0.5;
                    Hz = 0.5;
                    C = 0.087483;
                    D = 0.706578;
                    E = -0.253295;
                    J = 0.0667001;
                    K = -0.00661651;
                    N = 0.000250619;
                    break;
            }

            // Row 0 is seeded on the first call. Columns 0 and 1 of row Iteration are rewritten at
            // the end on every path, so this seed is replaced before the method returns.
            if (Iteration == 0)
            {
                CulvertDischarge[0, 0] = RiserWS;
                CulvertDischarge[0, 1] = 0.0;
            }
            // Newton solve of the inlet polynomial with headwater fixed at 3 diameters. F is HW/D
            // + Hz·S0 minus the polynomial in x = Q/(Diameter·PipeWidth^1.5), and Fprime is its
            // derivative in Q, term by term; for example, −E·x² differentiates to
            // −2E·Q/(Diameter²·PipeWidth³). F is tested before the update, so the Q kept is one
            // step past the point where |F| ≤ 0.0001. A NaN F also ends the loop, because
            // Math.Abs(NaN) > 0.0001 is false.
            while (Math.Abs(F) > 0.0001)
            {
                F = 3.0 + Hz * Convert.ToDouble(ProjectOutlet.OutfallSlope) - C - D * (QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50))) - (E) * Math.Pow((QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50))), 2.0) - J * Math.Pow((QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50))), 3.0) - K * Math.Pow((QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50))), 4.0) - N * Math.Pow(QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50)), 5.0);
                Fprime = ((-1.0) * (D / (Diameter * Math.Pow(PipeWidth, 1.50))) - (2.0) * (E) * (1.0 / (Math.Pow(Diameter, 2.0) * Math.Pow(PipeWidth, 3.0))) * (1.0 * QOGuess) - (3.0) * J * (1.0 / (Math.Pow(Diameter, 3.0) * Math.Pow(PipeWidth, 4.50))) * Math.Pow(QOGuess, 2.0) - 4.0 * K * (1.0 / (Math.Pow(Diameter, 4.0) * Math.Pow(PipeWidth, 6.0))) * Math.Pow(QOGuess, 3.0) - 5.0 * N * (1.0 / (Math.Pow(Diameter, 5.0) * Math.Pow(PipeWidth, 7.50))) * Math.Pow(QOGuess, 4.0));
                QOGuess = QOGuess - (F) / (Fprime);
            }
            //Critical Flow
            var UpstreamCriticalFlow = (0.6325) * (QOGuess / Math.Pow(PipeWidth, 0.50));
            // Second Newton solve, the same as the first except that headwater is fixed at 0.52
            // diameters (PipeWidth/PipeWidth is 1). It gives the flow at the top of the transition
            // band.
            var QOGuess2 = 1.0;
            F = 100000.0;
            Fprime = 0.0;
            while (Math.Abs(F) > 0.0001)
            {
                F = (0.52) * (PipeWidth / PipeWidth) + Hz * Convert.ToDouble(ProjectOutlet.OutfallSlope) - C - D * (QOGuess2 / (Diameter * Math.Pow(PipeWidth, 1.50))) - (E) * Math.Pow((QOGuess2 / (Diameter * Math.Pow(PipeWidth, 1.50))), 2.0) - J * Math.Pow((QOGuess2 / (Diameter * Math.Pow(PipeWidth, 1.50))), 3.0) - K * Math.Pow((QOGuess2 / (Diameter * Math.Pow(PipeWidth, 1.50))), 4.0) - N * Math.Pow(QOGuess2 / (Diameter * Math.Pow(PipeWidth, 1.50)), 5.0);
                Fprime = ((-1.0) * (D / (Diameter * Math.Pow(PipeWidth, 1.50))) - (2.0) * (E) * (1.0 / (Math.Pow(Diameter, 2.0) * Math.Pow(PipeWidth, 3.0))) * (1.0 * QOGuess2) - (3.0) * J * (1.0 / (Math.Pow(Diameter, 3.0) * Math.Pow(PipeWidth, 4.50))) * Math.Pow(QOGuess2, 2.0) - 4.0 * K * (1.0 / (Math.Pow(Diameter, 4.0) * Math.Pow(PipeWidth, 6.0))) * Math.Pow(QOGuess2, 3.0) - 5.0 * N * (1.0 / (Math.Pow(Diameter, 5.0) * Math.Pow(PipeWidth, 7.50))) * Math.Pow(QOGuess2, 4.0));
                QOGuess2 = QOGuess2 - (F) / (Fprime);
            }
            // The low-head formula from the loop below, evaluated at HW = 0.48·PipeWidth so the
            // transition band's lower end meets it. For a 2 ft pipe this is 0.48·4·√64.4·0.48^1.9
            // ≈ 15.41·0.248 ≈ 3.82 cfs.
            var QCrit = (0.48) * Math.Pow(PipeWidth, 2.0) * Math.Sqrt(g * PipeWidth) * Math.Pow((0.48 * PipeWidth) / PipeWidth, 1.9);
            QOGuess = 1.0;
            F = 100000.0;
            Fprime = 0.0;
            // HeadDifferential does not change inside this loop, so every pass takes the same
            // branch. The three closed-form branches set F to 1e-8 so the loop ends after one
            // pass; only the middle range iterates. The ranges are: up to 0.48 widths, strictly
            // between 0.48 and 0.52, from 0.52 up to 3, and above 3 widths.
            while (Math.Abs(F) > 0.001)
            {
                if (HeadDifferential <= 0.48 * PipeWidth)
                {
                    // Low-head power form. Math.Max turns a water surface below the invert into
                    // zero head, which gives Q = 0. Example: a 2 ft pipe with HW = 0.5 ft gives
                    // 15.41·0.25^1.9 ≈ 15.41·0.0718 ≈ 1.11 cfs.
                    QOGuess = (0.48) * Math.Pow(PipeWidth, 2.0) * Math.Sqrt(g * PipeWidth) * Math.Pow(Math.Max(HeadDifferential, 0) / PipeWidth, 1.9);
                    F = 0.00000001;
                }
                else if ((HeadDifferential > 0.48 * PipeWidth) & (HeadDifferential < 0.52 * PipeWidth))
                {
                    // Passes linear the head, the band ends at 0.48 and 0.52 widths, and the flows
                    // QCrit and QOGuess2 found at those ends. For a 2 ft pipe the band runs from
                    // 0.96 to 1.04 ft.
                    QOGuess = linear(HeadDifferential, 0.48 * PipeWidth, 0.52 * PipeWidth, QCrit, QOGuess2);
                    F = 0.00000001;
                }
                else if (HeadDifferential >= 0.52 * PipeWidth && (HeadDifferential) <= 3.0 * PipeWidth)
                {
                    // Same polynomial as the 3-diameter solve but with the actual HW/PipeWidth,
                    // restarted from Q = 1.0. This loop stops at |F| ≤ 0.001, a looser bound than
                    // the two earlier solves.
                    F = (HeadDifferential) / PipeWidth + Hz * Convert.ToDouble(ProjectOutlet.OutfallSlope) - C - D *
                        (QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50))) - (E) *
                        Math.Pow((QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50))), 2.0) - J *
                        Math.Pow((QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50))), 3.0) - K *
                        Math.Pow((QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50))), 4.0) - N *
                        Math.Pow(QOGuess / (Diameter * Math.Pow(PipeWidth, 1.50)), 5.0);
                    Fprime = ((-1.0) * (D / (Diameter * Math.Pow(PipeWidth, 1.50))) - (2.0) * (E) *
                              (1.0 / (Math.Pow(Diameter, 2.0) * Math.Pow(PipeWidth, 3.0))) * (1.0 * QOGuess) - (3.0) * J *
                              (1.0 / (Math.Pow(Diameter, 3.0) * Math.Pow(PipeWidth, 4.50))) *
                              Math.Pow(QOGuess, 2.0) - 4.0 * K * (1.0 / (Math.Pow(Diameter, 4.0) * Math.Pow(PipeWidth, 6.0))) *
                              Math.Pow(QOGuess, 3.0) - 5.0 * N *
                              (1.0 / (Math.Pow(Diameter, 5.0) * Math.Pow(PipeWidth, 7.50))) *
                              Math.Pow(QOGuess, 4.0));
                    QOGuess = QOGuess - (F) / (Fprime);
                }
                else
                {
                    // High-head form. For a 2 ft pipe at HW = 8 ft, √(8 − 1) ≈ 2.646, so Q ≈
                    // 0.6325·2.646/√2 ≈ 1.18 times the 3-diameter flow.
                    QOGuess = Math.Sqrt(((HeadDifferential) - (PipeWidth / 2)) * Math.Pow(UpstreamCriticalFlow, 2.0));
                    F = 0.00000001;
                }
            }
            // Rwall multiplies the friction term of A3. Qw is overwritten on both paths below. Qe
            // holds the tailwater depth above the lower pipe-end invert, not a flow.
            var Rwall = 29;
            double Qw = 1.0, Qe = 0.0;
            var OutletPipeLength = Convert.ToDouble(ProjectOutlet.OutfallLength);
            double YT2;
            // Tailwater is zero when the option is off, a fixed elevation when it is constant, and
            // otherwise a normal depth computed in the receiving trapezoidal channel.
            if (ProjectOutlet.IsTailwaterConditionsChecked)
            {
                if (ProjectOutlet.IsTailwaterConstant == true)
                {
                    // Depth of the constant tailwater above the lower invert, floored at zero.
                    // Example: elevation 102, DownstreamInvert 101, length 100 and slope 0.01 give
                    // 102 − (101 − 1) = 2.
                    if (Convert.ToDouble(ProjectOutlet.ConstantTailwaterElevation) - (DownstreamInvert - OutletPipeLength * S0) > 0)
                    {
                        Qe = Convert.ToDouble(ProjectOutlet.ConstantTailwaterElevation) - (DownstreamInvert - OutletPipeLength * S0);
                    }
                    else
                    {
                        Qe = 0.0;
                    }
                }
                else
                {
                    // This branch is reached only when the flag is not true, and the project's
                    // flag is written as false here.
                    ProjectOutlet.IsTailwaterConstant = false;
                    double n = Convert.ToDouble(ProjectOutlet.Mannings);
                    double s0 = Convert.ToDouble(ProjectOutlet.ChannelSlope);
                    double b = Convert.ToDouble(ProjectOutlet.BaseWidth);
                    double Z1 = Convert.ToDouble(ProjectOutlet.LeftSideSlope);
                    double Z2 = Convert.ToDouble(ProjectOutlet.RightSideSlope);
                    double AA = 0.0, P = 0.0, Q = 0.0, dYdx = 0.0;
                    // Starting depth for the Newton solve: 0.25 on the first call, the previous
                    // row's column-4 depth when it is a number, and 0.001 after a NaN. In this
                    // method column 4 is written only at the end of this solve, so the previous
                    // row holds a depth only if that call came through this branch.
                    if (Iteration == 0)
                    {
                        YT2 = 0.25;
                    }
                    else if (!double.IsNaN(CulvertDischarge[Iteration - 1, 4]))
                    {
                        YT2 = CulvertDischarge[Iteration - 1, 4];
                    }
                    else
                    {
                        YT2 = 0.001;
                    }
                    // The channel carries the same total flow, QSumControls[Iteration], that the
                    // outlet-area table is searched with later.
                    Q = QSumControls[Iteration];
                    var Ferror = 1.0;
                    while (Math.Abs(Ferror) > 0.00001)
                    {
                        // Trapezoid area A = b·y + (Z1 + Z2)/2·y² and wetted perimeter P = b +
                        // y√(1+Z1²) + y√(1+Z2²). Ferror is Q − (1.49/n)·(A/P)^(2/3)·A·√s0, with
                        // the area written out again inline.
                        AA = b * YT2 + ((Z1) / 2) * Math.Pow(YT2, 2) + ((Z2) / 2) * Math.Pow(YT2, 2);
                        P = b + Math.Pow(Math.Pow(Z1, 2) * Math.Pow(YT2, 2) + Math.Pow(YT2, 2), 0.5) + Math.Pow(Math.Pow(Z2, 2) * Math.Pow(YT2, 2) + Math.Pow(YT2, 2), 0.5);
                        Ferror = Q - 1.49 / n * Math.Pow(AA / P, (2.0 / 3.0)) * (b * YT2 + Z1 * Math.Pow(YT2, 2) / 2 + Z2 * Math.Pow(YT2, 2) / 2) * Math.Pow(s0, 0.50);
                        var T = b * YT2 + 0.5 * Z1 * Math.Pow(YT2, 2) + 0.5 * Z2 * Math.Pow(YT2, 2);
                        var P2 = b + Math.Sqrt(Math.Pow(Z1, 2) * Math.Pow(YT2, 2) + Math.Pow(YT2, 2)) + Math.Sqrt(Math.Pow(Z2, 2) * Math.Pow(YT2, 2) + Math.Pow(YT2, 2));
                        var A2 = b * YT2 + 0.5 * Z1 * Math.Pow(YT2, 2) + 0.5 * Z2 * Math.Pow(YT2, 2);
                        var P3 = b + Math.Sqrt(Math.Pow(Z1, 2) * Math.Pow(YT2, 2) + Math.Pow(YT2, 2)) + Math.Sqrt(Math.Pow(Z2, 2) * Math.Pow(YT2, 2) + Math.Pow(YT2, 2));
                        var Z1Z1 = Math.Pow(Z1, 2) * Math.Pow(YT2, 2) + Math.Pow(YT2, 2);
                        var Z2Z2 = Math.Pow(Z2, 2) * Math.Pow(YT2, 2) + Math.Pow(YT2, 2);
                        // dYdx is dFerror/dy. T and A2 repeat the area and P2 and P3 repeat the
                        // perimeter, and the constants are 1.49·5/3 and 1.49·2/3 from
                        // differentiating A^(5/3)·P^(−2/3). A NaN Ferror, for instance with b = 0
                        // and y driven to 0 where P is 0, ends the loop because the comparison is
                        // false.
                        dYdx = (-2.4833333333333334) / n * Math.Pow(T, (2.0 / 3.0)) / Math.Pow(P2, (2.0 / 3.0)) * Math.Sqrt(s0) * (b + Z1 * YT2 + Z2 * YT2) + (0.9933333333333333) / n * Math.Pow(A2, (5.0 / 3.0)) / Math.Pow(P3, (5.0 / 3.0)) * Math.Sqrt(s0) * ((1.0 / (2.0 * Math.Sqrt(Z1Z1))) * (2.0 * Math.Pow(Z1, 2) * YT2 + 2.0 * YT2) + (1.0 / (2.0 * Math.Sqrt(Z2Z2))) * (2.0 * Math.Pow(Z2, 2) * YT2 + 2.0 * YT2));
                        YT2 = YT2 - Ferror / dYdx;
                    }
                    // Saved so the next call can start from this depth. A NaN saved here makes
                    // that call restart from 0.001.
                    CulvertDischarge[Iteration, 4] = YT2;
                    // Tailwater depth above the lower invert: the channel depth plus the channel
                    // bottom elevation, minus that invert. A negative or NaN result becomes 0.
                    Qe = YT2 + Convert.ToDouble(ProjectOutlet.ChannelBottomElevation) - (DownstreamInvert - OutletPipeLength * S0);
                    if (Qe < 0.0 || double.IsNaN(Qe))
                    {
                        Qe = 0.0;
                    }
                }
            }
            else
            {
                Qe = 0.0;
            }
            var PipeN = Convert.ToDouble(ProjectOutlet.OutfallManning);
            var OutfallPipePerimeter = 2 * Math.PI * Diameter / 2;
            var YT = (A) / OutfallPipePerimeter;
            var YT1 = 0.0;
            // PipeFullFlow is given the pipe's n, slope and diameter. Its result is the flow above
            // which the lower-end depth is taken as a full pipe.
            var QMax = PipeFullFlow(PipeN, S0, Diameter);
            // YT1 is the depth assumed at the lower end of the pipe. It is the full Diameter when
            // the riser water surface reaches DownstreamInvert + Diameter, and is otherwise set
            // from the current flow.
            if (RiserWS < DownstreamInvert + Diameter)
            {
                // The first call assumes zero depth whatever the flow.
                if ((Iteration == 0))
                {
                    YT1 = 0.0;
                }
                else if (Iteration >= 1)
                {
                    if (QSumControls[Iteration] > QMax)
                    {
                        YT1 = Diameter;
                    }
                    else
                    {
                        if (QSumControls[Iteration] > 0)
                        {
                            // CriticalDepth gets the flow, n, slope and diameter, and its result
                            // is capped at Diameter just after, so YT1 never exceeds Diameter on
                            // any path.
                            YT1 = CriticalDepth(QSumControls[Iteration], PipeN, S0, Diameter);
                        }
                        else
                        {
                            YT1 = 0;
                        }
                        if (YT1 > Diameter)
                        {
                            YT1 = Diameter;
                        }
                    }
                }

            }
            else
            {
                YT1 = Diameter;
            }
            // Raises the tailwater depth to at least the average of YT1 and Diameter. Example: YT1
            // = 0.8 and Diameter = 2 give a floor of 1.4, so a 1.0 ft tailwater becomes 1.4.
            // Because the test is a negated comparison, a NaN Qe is replaced as well.
            if (!(Qe > (YT1 + Diameter) / 2))
            {
                Qe = (YT1 + Diameter) / 2;
            }
            // With tailwater off, the floor above is undone, so outlet control measures head down
            // to the lower invert itself.
            if (!ProjectOutlet.IsTailwaterConditionsChecked)
            {
                Qe = 0.0;
            }

            // When the tailwater elevation is above the riser water surface there is no driving
            // head, and the outlet flow is zero. Otherwise the head used below, RiserWS −
            // (DownstreamInvert − OutletPipeLength·S0 + Qe), is never negative.
            if ((Qe - OutletPipeLength * S0 + DownstreamInvert) > RiserWS)
            {
                Qw = 0.0;
            }
            else
            {
                double Z = 0.0, HydraulicRadius = 0.0;
                // Finds the row pair whose column 1 brackets the current flow (above the lower
                // row's value, at or below the upper row's) and passes columns 2 and 3 through
                // linear into Z and the perimeter. The scan needs at least two rows. If no pair
                // brackets the flow, Z stays 0, the outlet flow computed below is then 0, and that
                // 0 replaces any positive inlet flow in the comparison that follows.
                for (var i = 1; i < PipeDepthAreaPerimeter.Rows.Count; i++)
                {
                    if ((QSumControls[Iteration] > Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i - 1][1])) && (QSumControls[Iteration] <= Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i][1])))
                    {
                        Z = linear(QSumControls[Iteration], Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i - 1][1]), Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i][1]), Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i - 1][2]), Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i][2]));
                        OutfallPipePerimeter = linear(QSumControls[Iteration], Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i - 1][1]), Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i][1]), Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i - 1][3]), Convert.ToDouble(PipeDepthAreaPerimeter.Rows[i][3]));
                        break;
                    }
                }

                // Z serves as the flow area: it is divided by the perimeter to get the hydraulic
                // radius and multiplies the velocity below. The 0.0001 only keeps the radius
                // positive when Z is 0.
                if (Z > 0.0)
                {
                    HydraulicRadius = Z / OutfallPipePerimeter;
                }
                else
                {
                    HydraulicRadius = 0.0001;
                }
                // A3 is 1 plus Hy plus the friction term Rwall·L·n²/R^1.33, and Qw = Z·√(2g·H/A3).
                // Example: H = 4 ft, A3 = 2.5 and Z = 3 ft² give √(2·32.2·4/2.5) ≈ 10.15 ft/s, so
                // Qw ≈ 30.4 cfs.
                var A3 = 1 + Hy + Rwall * OutletPipeLength * Math.Pow(PipeN, 2) / Math.Pow(HydraulicRadius, 1.33);
                Qw = Math.Pow(((RiserWS) - DownstreamInvert + OutletPipeLength * S0 - Qe) * 2 * g /
                               A3, 0.50) * Z;
            }
            // The smaller flow governs. Column 2 records 0 when the outlet-control flow is kept
            // and 1 when the inlet flow is kept, which includes ties.
            if (Qw < QOGuess)
            {
                QOGuess = Qw;
                CulvertDischarge[Iteration, 2] = 0.0;
            }
            else
            {
                CulvertDischarge[Iteration, 2] = 1.0;
            }
            // Column 3 holds the tailwater elevation actually used: the lower invert plus the
            // final Qe, which is 0 when tailwater is off.
            CulvertDischarge[Iteration, 3] = DownstreamInvert - OutletPipeLength * S0 + Qe;
            CulvertDischarge[Iteration, 0] = RiserWS;
            // CulvertDischarge stores the flow for one barrel, while the return value is
            // multiplied by OutfallNumberBarrels; for example, 12 cfs with 3 barrels returns 36.
            CulvertDischarge[Iteration, 1] = QOGuess;
            return QOGuess * Convert.ToDouble(ProjectOutlet.OutfallNumberBarrels);
        }
    }
}
