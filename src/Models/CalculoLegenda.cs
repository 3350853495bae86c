using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models
{
	/// <summary>
	/// All state lives in instance fields that CalcLegend and the band methods overwrite, so an
	/// instance holds one legend at a time and re-running CalcLegend discards the previous classes.
	/// </summary>
	public class CalculoLegenda
	{
		/// <summary>
		/// Only the constructor taking a double percentage sets this; every other constructor
		/// leaves it at 0. CalcLegendSameRange uses it to rescale the band width, and
		/// PreencheListValues uses it to space the mean-based breaks.
		/// </summary>
		private readonly double percentual;
		/// <summary>
		/// Smallest and largest reading, set again by every CalcLegend call. When all readings are
		/// equal, the first constructor moves max one unit above, while CalcLegend widens both ends
		/// by one unit, so band widths never come out zero.
		/// </summary>
		private double min;
		private double max;
		/// <summary>
		/// Captured once at construction; the keys written into Legendas are class indices
		/// formatted with it.
		/// </summary>
		private readonly CultureInfo culture = CultureInfo.CurrentCulture;
		/// <summary>
		/// Returned by GetLegend for NaN and for any value that no class accepts.
		/// </summary>
		private readonly Solribex.Mathematics.Model.Drawing.Color defaultColor = Solribex.Mathematics.Model.Drawing.Color.Create(255, 0, 0, 255);
		/// <summary>
		/// This and the next three colours are used only by CalcLegendListFix, for bands whose Nome
		/// equals one of its four fixed names.
		/// </summary>
		private readonly Solribex.Mathematics.Model.Drawing.Color blueColor = Solribex.Mathematics.Model.Drawing.Color.Create(255, 0, 0, 255);
		private readonly Solribex.Mathematics.Model.Drawing.Color redColor = Solribex.Mathematics.Model.Drawing.Color.Create(255, 255, 0, 0);
		private readonly Solribex.Mathematics.Model.Drawing.Color greenColor = Solribex.Mathematics.Model.Drawing.Color.Create(255, 0, 255, 0);
		private readonly Solribex.Mathematics.Model.Drawing.Color yellowColor = Solribex.Mathematics.Model.Drawing.Color.Create(255, 255, 255, 0);
		/// <summary>
		/// Read only by ToString.
		/// </summary>
		private readonly string product = string.Empty;
		/// <summary>
		/// Holds the readings in ascending order after the sorting constructors; the value-band
		/// path clears it and refills it with breakpoints, so its content depends on the last
		/// legend type computed.
		/// </summary>
		private readonly List<float> listFloat = new List<float>();
		/// <summary>
		/// Midpoints between consecutive value breaks, filled only when the value-band constructor
		/// is asked to centralize.
		/// </summary>
		private readonly List<float> listAverage = new List<float>();
		/// <summary>
		/// Classes scanned in order by GetLegend. Adding exactly Capacity items to a List never
		/// grows it, so the Capacity read as the class count stays stable while a loop fills the
		/// list.
		/// </summary>
		private List<ColorLegend> listColor = new List<ColorLegend>();
		/// <summary>
		/// Type of the last computation; AdicionaLegenda stores its name in every LegendaFixaMapa
		/// it creates.
		/// </summary>
		private TypeLegend typeLegend = TypeLegend.ListPercent;
		/// <summary>
		/// The readings. The sorting band methods assign a new sorted list here, so the caller's
		/// list keeps its order, but this instance works on the sorted copy from then on.
		/// </summary>
		private IList<SensorValores> listaSensores = new List<SensorValores>();
		/// <summary>
		/// Display entries keyed by position as a string starting at "0"; CalcLegendListFix and
		/// CalcLegendListPercent look entries up by i.ToString(), so the keys must stay consecutive
		/// from 0.
		/// </summary>
		public Dictionary<string, LegendaFixaMapa> Legendas { get; private set; } = new Dictionary<string, LegendaFixaMapa>();
		/// <summary>
		/// Palette CalcLegendListFix uses when there are more than three bands, indexed by band
		/// position modulo its length so that any band count gets a colour.
		/// </summary>
		private static readonly uint[] SectorColors = new uint[]
		{
			0x559999FF, 0x55993366, 0x55003300, 0x55333300, 0x55FFFFCC, 0x55FF8080, 0x550066CC, 0x55CCCCFF,
		0x55000080, 0x55FF00FF, 0x55FFFF00, 0x5500FFFF, 0x55800080, 0x55800000, 0x55008080, 0x550000FF,
		0x5500CCFF, 0x55CCFFFF, 0x55CCFFCC, 0x55FFFF99, 0x5599CCFF, 0x55FF99CC, 0x55CC99FF, 0x55FFCC99,
		0x553366FF, 0x5533CCCC, 0x5599CC00, 0x55FFCC00, 0x55FF9900, 0x55FF6600, 0x55666699, 0x55969696,
		0x55003366, 0x55339966, 0x55660066, 0x55CCFFFF, 0x55993300, 0x55993366, 0x55333399, 0x55333333,
		0x55000000, 0x55FFFFFF, 0x55FF0000, 0x5500FF00, 0x550000FF, 0x55FFFF00, 0x55FF00FF, 0x5500FFFF,
		0x55800000, 0x55008000, 0x55000080, 0x55808000, 0x55800080, 0x55008080, 0x55C0C0C0, 0x55808080,
		};
		/// <summary>
		/// Palette CalcLegendListFix uses when there are three bands or fewer, indexed the same
		/// way.
		/// </summary>
		private static readonly uint[] SectorColorsFix = new uint[]
		{
			0xFF0000FF, 0xFF00FF00, 0xFFFF0000, 0xFF9999FF, 0xFF993366, 0xFF003300, 0xFF333300, 0xFFFFFFCC,
		0xFFFF8080, 0xFF0066CC, 0xFFCCCCFF, 0xFF000080, 0xFFFF00FF, 0xFFFFFF00, 0xFF00FFFF, 0xFF800080,
		0xFF800000, 0xFF008080, 0xFF0000FF, 0xFF00CCFF, 0xFFCCFFFF, 0xFFCCFFCC, 0xFFFFFF99, 0xFF99CCFF,
		0xFFFF99CC, 0xFFCC99FF, 0xFFFFCC99, 0xFF3366FF, 0xFF33CCCC, 0xFF99CC00, 0xFFFFCC00, 0xFFFF9900,
		0xFFFF6600, 0xFF666699, 0xFF969696, 0xFF003366, 0xFF339966, 0xFF660066, 0xFFCCFFFF, 0xFF993300,
		0xFF993366, 0xFF333399, 0xFF333333, 0xFF000000, 0xFFFFFFFF, 0xFFFF0000, 0xFF00FF00, 0xFF0000FF,
		0xFFFFFF00, 0xFFFF00FF, 0xFF00FFFF, 0xFF800000, 0xFF008000, 0xFF000080, 0xFF808000, 0xFF800080,
		0xFF008080, 0xFFC0C0C0, 0xFF808080,
		};
		/// <summary>
		/// Builds an equal-width legend directly into listColor, without filling Legendas. It cuts
		/// min to max into Sturges-many classes coloured from green to red. A null list returns at
		/// once and leaves no classes, so GetLegend then always returns defaultColor; an empty list
		/// makes Enumerable.Min throw InvalidOperationException.
		/// </summary>
		public CalculoLegenda(IList<SensorValores> listaSensores, string product)
		{
			if (listaSensores == null) return;
			this.listaSensores = listaSensores;
			this.product = product;
			typeLegend = TypeLegend.SameRange;
			min = listaSensores.Min(v => v.Valor.Valor);
			max = listaSensores.Max(v => v.Valor.Valor);
			// Equal readings would give a zero width; for example, all readings 7 give min 7 and
			// max 8.
			if (min >= max)
			{
				max = min + 1;
			}
			double start = min;
			// Sturges' rule for the class count, as the constructors below use it.
			listColor = new List<ColorLegend>((int)(1 + 3.3 * Math.Log10(listaSensores.Count)));
			// Example: 100 readings from 10 to 40 give (int)(1 + 3.3·2) = 7 classes and a step of
			// 30 / 7 ≈ 4.29. A single reading gives Log10(1) = 0, so one class covers min to min +
			// 1.
			double step = (max - min) / listColor.Capacity;
			// Mudança do intervalo de cores
			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			// With one class the deltas stay 0 and the class gets the start colour. Otherwise
			// integer division spreads the change: 7 classes step red up and green down by 255 / 6
			// = 42, so the last class is (252, 3, 0), not pure red.
			if (listColor.Capacity > 1)
			{
				deltaR = (endColor.Red - startColor.Red) / (listColor.Capacity - 1);
				deltaG = (endColor.Green - startColor.Green) / (listColor.Capacity - 1);
				deltaB = (endColor.Blue - startColor.Blue) / (listColor.Capacity - 1);
			}
			//cria lista de legendas
			for (int i = 0; i < listColor.Capacity; i++)
			{
				Solribex.Mathematics.Model.Drawing.Color color = Solribex.Mathematics.Model.Drawing.Color.Create(255,
					startColor.Red + (i * deltaR),
					startColor.Green + (i * deltaG),
					startColor.Blue + (i * deltaB));
				// Each ColorLegend here gets the total reading count, not the number of readings
				// inside its range.
				listColor.Add(new ColorLegend(color, start, start + step, listaSensores.Count));

				// Links each class to its predecessor once both exist, so the chain runs from
				// first to last with no wrap-around.
				if (i > 0)
				{
					listColor[i].Anterior = listColor[i - 1];
					listColor[i - 1].Proximo = listColor[i];
				}
				start = start + step;
			}
		}
		/// <summary>
		/// Keeps the percentage and the sorted readings before computing. The percentage changes
		/// the SameRange widths and the mean-based value bands.
		/// </summary>
		public CalculoLegenda(IList<SensorValores> listaSensores, string product, TypeLegend typeLegend, double percentual)
		{
			this.percentual = percentual;
			this.listaSensores = listaSensores;
			listFloat = listaSensores.OrderBy(s => s.Valor.Valor).Select(s => s.Valor.Valor).ToList();
			this.product = product;

			// The class count follows the reading count; for example, 50 readings give (int)(1 +
			// 3.3·1.699) = 6.
			CalcLegend(typeLegend, (int)(1 + 3.3 * Math.Log10(listaSensores.Count)));
		}
		/// <summary>
		/// The int argument binds to the numclass overload below rather than the double-percentage
		/// one, so percentual stays 0 on this path.
		/// </summary>
		public CalculoLegenda(IList<SensorValores> listaSensores, string product, TypeLegend typeLegend) : this(listaSensores, product, typeLegend, (int)(1 + 3.3 * Math.Log10(listaSensores.Count)))
		{ 
		}
		/// <summary>
		/// Takes an explicit class count. CalcLegend raises counts below 2 to 2, and several types
		/// set their own count regardless.
		/// </summary>
		public CalculoLegenda(IList<SensorValores> listaSensores, string product, TypeLegend typeLegend, int numclass)
		{
			this.listaSensores = listaSensores;
			listFloat = listaSensores.OrderBy(s => s.Valor.Valor).Select(s => s.Valor.Valor).ToList();
			this.product = product;
			CalcLegend(typeLegend, numclass);
		}
		/// <summary>
		/// Builds bands around a target value instead of around the readings. Here percent only
		/// shapes the breaks written below; the percentual field stays 0.
		/// </summary>
		public CalculoLegenda(IList<SensorValores> listaSensores, string product, float value, float percent, bool centralize)
		{
			this.listaSensores = listaSensores;
			this.product = product;
			listFloat = new List<float>();
			listAverage = new List<float>();
			// Replaces the ListPercent default, so the display entries built next carry the
			// value-band type name.
			this.typeLegend = TypeLegend.ListValues;

			// value − 2·value is −value, so for a positive target the first break is clamped to 0
			// and the last is 3·value. Example with value 100 and percent 2: breaks 0, 90, 94, 98,
			// 102, 106, 110, 300.
			listFloat.Add(value - 2 * value > 0 ? value - 2 * value : 0);
			listFloat.Add(value - percent * 5 / 100 * value > 0 ? value - percent * 5 / 100 * value : 0);
			listFloat.Add(value - percent * 3 / 100 * value > 0 ? value - percent * 3 / 100 * value : 0);
			listFloat.Add(value - percent * 1 / 100 * value > 0 ? value - percent * 1 / 100 * value : 0);
			listFloat.Add(value + percent * 1 / 100 * value > 0 ? value + percent * 1 / 100 * value : 0);
			listFloat.Add(value + percent * 3 / 100 * value > 0 ? value + percent * 3 / 100 * value : 0);
			listFloat.Add(value + percent * 5 / 100 * value > 0 ? value + percent * 5 / 100 * value : 0);
			listFloat.Add(value + 2 * value > 0 ? value + 2 * value : 0);

			AdicionaLegenda(typeLegend.ToString(), listFloat);
			// On the ListValues path CalcLegend clears the listFloat field and refills it with
			// mean-based breaks before the bands are cut; the ToList copy keeps the target-based
			// breaks. Eight breaks give seven bands: ≤90, (90, 94], …, (106, 110], >110 in the
			// example above.
			CalcLegend(typeLegend, listFloat.Count - 1, listFloat.ToList());
			// Recomputes the bands with edges halfway between consecutive breaks, so each inner
			// break ends up in the middle of a band. Example with value 100 and percent 2: edges
			// 0, 45, 92, 96, 100, 104, 108, 205, giving bands ≤45, (45, 92], …, >108.
			if (centralize)
			{
				// The first edge halves −value, which is clamped to 0 for a positive target; each
				// other edge averages a break with the one before it.
				listAverage.Add(value - 2 * value > 0 ? (value - 2 * value) / 2 : 0);
				listAverage.Add(((value - percent * 5 / 100 * value > 0 ? value - percent * 5 / 100 * value : 0) + (value - 2 * value > 0 ? value - 2 * value : 0)) / 2);
				listAverage.Add(((value - percent * 3 / 100 * value > 0 ? value - percent * 3 / 100 * value : 0) + (value - percent * 5 / 100 * value > 0 ? value - percent * 5 / 100 * value : 0)) / 2);
				listAverage.Add(((value - percent * 1 / 100 * value > 0 ? value - percent * 1 / 100 * value : 0) + (value - percent * 3 / 100 * value > 0 ? value - percent * 3 / 100 * value : 0)) / 2);
				listAverage.Add(((value + percent * 1 / 100 * value > 0 ? value + percent * 1 / 100 * value : 0) + (value - percent * 1 / 100 * value > 0 ? value - percent * 1 / 100 * value : 0)) / 2);
				listAverage.Add(((value + percent * 3 / 100 * value > 0 ? value + percent * 3 / 100 * value : 0) + (value + percent * 1 / 100 * value > 0 ? value + percent * 1 / 100 * value : 0)) / 2);
				listAverage.Add(((value + percent * 5 / 100 * value > 0 ? value + percent * 5 / 100 * value : 0) + (value + percent * 3 / 100 * value > 0 ? value + percent * 3 / 100 * value : 0)) / 2);
				listAverage.Add(((value + 2 * value > 0 ? value + 2 * value : 0) + (value + percent * 5 / 100 * value > 0 ? value + percent * 5 / 100 * value : 0)) / 2);

				AdicionaLegenda(typeLegend.ToString(), listAverage);
				// listAverage is passed as is; PreencheListValues only touches listFloat, so these
				// edges survive.
				CalcLegend(typeLegend, listAverage.Count - 1, listAverage);
			}
		}
		/// <summary>
		/// Passes the listFloat field itself. On the ListValues path that same list is cleared and
		/// refilled with mean-based breaks before the bands are cut, so the bands come from the
		/// readings' mean, not from the sorted readings.
		/// </summary>
		public void CalcLegend(TypeLegend typeLegend, int numclass)
		{
			CalcLegend(typeLegend, numclass, listFloat);
		}
		/// <summary>
		/// Resets and recomputes the legend for the given type. Each call starts from a fresh
		/// Legendas and listColor but keeps any sorted listaSensores left by an earlier call.
		/// </summary>
		public void CalcLegend(TypeLegend typeLegend, int numclass, IList<float> listFloat)
		{
			// A single reading gives a Sturges count of 1, which is raised to 2 here.
			numclass = numclass > 1 ? numclass : 2;
			this.typeLegend = typeLegend;
			// This capacity is the class count for SameRange, NaturalJenkBreaks and
			// SameRangeQuantil. Through their equal-range pass it also sets ListFix (same count)
			// and ListPercent (one fewer). Quantil, the deviation types and ListValues replace
			// listColor with their own count.
			listColor = new List<ColorLegend>(numclass);
			// Because this starts empty, CalcLegendListFix and CalcLegendListPercent always run an
			// equal-range pass before building their own classes.
			Legendas = new Dictionary<string, LegendaFixaMapa>();
			// Enumerable.Min and Max throw InvalidOperationException when there are no readings.
			min = listaSensores.Min(v => v.Valor.Valor);
			max = listaSensores.Max(v => v.Valor.Valor);
			// Equal readings are widened by one unit each way; for example, all readings 5 give
			// min 4 and max 6.
			if (min >= max)
			{
				min = max - 1;
				max++;
			}

			switch (typeLegend)
			{
				case TypeLegend.ListFix:
					CalcLegendListFix();
					break;
				case TypeLegend.ListPercent:
					CalcLegendListPercent();
					break;
				// Value bands replace the sorted readings and resize listColor before the bands
				// are coloured; the value-band constructor passes a copy of its own breaks.
				case TypeLegend.ListValues:
					PreencheListValues();
					CalcLegendListValue(listFloat);
					break;
				case TypeLegend.NaturalJenkBreaks:                    
					CalcLegendNaturalJenkBreaks();
					break;
				case TypeLegend.Quantil:
					CalcLegendQuantil();
					break;
				case TypeLegend.SameRange:
					CalcLegendSameRange();
					break;
				case TypeLegend.SameRangeQuantil:
					CalcLegendSameRangeQuantil();
					break;
				case TypeLegend.StandardDeviation:
					CalcLegendStandardDeviation();
					break;
				case TypeLegend.StandardDeviationQuantil:
					CalcLegendStandardDeviationQuantil();
					break;
				// Any other enum value falls back to equal ranges.
				default:
					CalcLegendSameRange();
					break;
			}
		}
		/// <summary>
		/// Finds the breaks that minimise the total squared deviation inside the classes, using
		/// dynamic programming over the sorted readings, then colours the classes blue to green to
		/// red. Run time grows with readings² × classes, and each of the two tables holds (readings
		/// + 1)·(classes + 1) doubles; for example, 10 000 readings in 7 classes take about 3·10^8
		/// inner steps.
		/// </summary>
		public void CalcLegendNaturalJenkBreaks()
		{                                                                            
			// The class count is the capacity CalcLegend gave listColor.
			int NumClasse = listColor.Capacity;
			int nObsValues = listaSensores.Count;

			// I[l][j] holds the 1-based position of the first reading in the last class of the
			// best split of the first l readings into j classes; V[l][j] holds that split's total
			// squared deviation.
			double[][] I = new double[nObsValues + 1][];
			double[][] V = new double[nObsValues + 1][];

			for (int i = 0; i <= nObsValues; i++)
			{
				I[i] = new double[NumClasse + 1];
				V[i] = new double[NumClasse + 1];
			}

			// The recurrence needs ascending order; the sorted copy replaces listaSensores for
			// this and later calls.
			List<SensorValores> ordenados = new List<SensorValores>();
			ordenados.AddRange(listaSensores.OrderBy(v => v.Valor.Valor));
			listaSensores = ordenados;
			// Base case: one reading costs 0 in any number of classes and starts at position 1.
			// Longer prefixes start at double.MaxValue, so the first candidate always replaces
			// them.
			for (int i = 1; i <= NumClasse; i++)
			{
				I[1][i] = 1;
				V[1][i] = 0.0;

				for (int j = 2; j <= nObsValues; j++)
					V[j][i] = double.MaxValue;
			}

			double w;
			w = 0.0;
			// l is the length of the prefix being solved, counted in 1-based positions.
			for (int l = 2; l <= nObsValues; l++)
			{
				double SumX;
				double SumX2;
				double weight = 0.0;
				SumX = 0;
				SumX2 = 0;
				// Grows the last class backwards from reading l one reading at a time, keeping
				// running sums so each candidate's squared deviation costs constant time. Example:
				// readings 1, 2, 3 give ΣX² = 14 and ΣX = 6, so w = 14 − 36 / 3 = 2.
				for (int m = 1; m <= l; m++)
				{
					int lowerClassLimit;
					double val;
					lowerClassLimit = l - m + 1;

					val = listaSensores[lowerClassLimit - 1].Valor.Valor;

					SumX2 += val * val;
					SumX += val;
					weight = weight + 1;
					w = SumX2 - SumX * SumX / weight;
					int previousReading = lowerClassLimit - 1;
					// A class starting at the first reading leaves no readings for the earlier
					// classes, so only the one-class cost applies.
					if (previousReading != 0)
					{
						for (int j = 2; j <= NumClasse; j++)
						{
							// Ties use >=, so a later candidate, whose last class starts earlier,
							// replaces an earlier one of equal cost.
							if (V[l][j] >= w + V[previousReading][j - 1])
							{
								I[l][j] = lowerClassLimit;
								V[l][j] = w + V[previousReading][j - 1];
							}
						}
					}
				}

				// After the inner loop, w is the deviation of all first l readings, which is the
				// cost of putting them in a single class.
				I[l][1] = 1;
				V[l][1] = w;
			}
			// Walks back from the full set. Each step reads where the last remaining class starts
			// and continues with the readings before it, leaving in kclass the 0-based index of
			// each class's largest reading.
			int k = nObsValues;
			int[] kclass = new int[NumClasse];
			kclass[NumClasse - 1] = listaSensores.Count - 1;
			// This is the class break array that is returned at the end of the method
			for (int j = NumClasse; j >= 2; j--)
			{
				// Subtracting 2 turns the 1-based start of class j into the 0-based index of the
				// last reading of class j − 1. Example: readings 1, 2, 3, 10, 11, 12 in two
				// classes give I[6][2] = 4, so id is 2, kclass is [2, 5] and the bands are 1 to 3
				// and above 3 up to 12.
				int id = (int)I[k][j] - 1 - 1;

				if (id < 0)
					id = 0;

				kclass[j - 2] = id;

				// The next step solves only the readings before the class just read; in the
				// example above k becomes 3.
				k = (int)(I[k][j]) - 1;

				if (k < 0)
					k = 0;
			}



			// Two-part ramp shared with the deviation and percent methods: the first half steps
			// from blue to green over middle steps, and the rest steps from green towards red.
			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 0, 255);
			Solribex.Mathematics.Model.Drawing.Color middleColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			List<Solribex.Mathematics.Model.Drawing.Color> lstcores = new List<Solribex.Mathematics.Model.Drawing.Color>(listColor.Capacity);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			int middle = listColor.Capacity / 2;
			// Two classes would divide by middle − 1 = 0 below, so middle is at least 2, as in
			// CalcLegendListPercent.
			middle = middle > 1 ? middle : 2;
			if (listColor.Capacity > 1)
			{
				deltaR = (middleColor.Red - startColor.Red) / middle;
				deltaG = (middleColor.Green - startColor.Green) / middle;
				deltaB = (middleColor.Blue - startColor.Blue) / middle;
			}
			// Adds middle + 1 colours. Example with 7 classes: middle is 3, so four colours run
			// from blue to pure green in steps of 85, and three more run on to pure red.
			for (int i = 0; i <= middle; i++)
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(startColor.Red + (i * deltaR),
						startColor.Green + (i * deltaG),
						startColor.Blue + (i * deltaB)));
			if (listColor.Capacity > 1)
			{
				// With an even count the second half has one colour fewer, so dividing by middle −
				// 1 still reaches close to red. Example with 6 classes: four colours up to green,
				// then two steps of 127 ending at (254, 1, 0).
				if (listColor.Capacity % 2 == 0)
				{
					deltaR = (endColor.Red - middleColor.Red) / (middle - 1);
				deltaG = (endColor.Green - middleColor.Green) / (middle - 1);
				deltaB = (endColor.Blue - middleColor.Blue) / (middle - 1);
				}
				else
				{
					deltaR = (endColor.Red - middleColor.Red) / middle;
					deltaG = (endColor.Green - middleColor.Green) / middle;
					deltaB = (endColor.Blue - middleColor.Blue) / middle;
				}
			}
			for (int i = middle + 1; i < listColor.Capacity; i++)
			{
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(middleColor.Red + ((i - middle) * deltaR),
					middleColor.Green + ((i - middle) * deltaG),
					middleColor.Blue + ((i - middle) * deltaB)));
			}

			Legendas = new Dictionary<string, LegendaFixaMapa>();
			// Band bounds are the readings at the break indices. The first band starts at min, and
			// the first and last bands take every rounded reading at or below, or above, their
			// inner edge.
			for (int i = 0; i < listColor.Capacity; i++)
			{
				if (i == 0)
				{
					Solribex.Mathematics.Model.Drawing.Color cor = lstcores[i];
					double valorDe = min;
					// A float reading, so the break is compared at float precision.
					double valorAte = listaSensores[kclass[i]].Valor.Valor;
					List<SensorValores> valoresNaFaixa = listaSensores
								.Where(v => Math.Round(v.Valor.Valor, 2) <= valorAte)
								.ToList();
					AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, true, false);
				}
				else if (i == listColor.Capacity - 1)
				{
					Solribex.Mathematics.Model.Drawing.Color cor = lstcores[i];
					double valorDe = listaSensores[kclass[i - 1]].Valor.Valor;
					double valorAte = listaSensores[kclass[i]].Valor.Valor;
					List<SensorValores> valoresNaFaixa = listaSensores
								.Where(v => Math.Round(v.Valor.Valor, 2) > valorDe)
								.ToList();
					AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, false,true);
				}
				else
				{
					Solribex.Mathematics.Model.Drawing.Color cor = lstcores[i];
					double valorDe = listaSensores[kclass[i - 1]].Valor.Valor;
					double valorAte = listaSensores[kclass[i]].Valor.Valor;
					List<SensorValores> valoresNaFaixa = listaSensores
								.Where(v => Math.Round(v.Valor.Valor, 2) > valorDe && Math.Round(v.Valor.Valor, 2) <= valorAte)
								.ToList();
					AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, false, false);
				}

				// AdicionaLegenda has just appended this class, so index i already exists.
				if (i > 0)
				{
					listColor[i].Anterior = listColor[i - 1];
					listColor[i - 1].Proximo = listColor[i];
				}
			}
			
		}

		/// <summary>
		/// Always builds six classes and ignores the class count. Breaks are the readings at the
		/// sorted positions 5%, 25%, 50%, 75% and 95% of the count, each position rounded down to a
		/// multiple of 5% of the count.
		/// </summary>
		public void CalcLegendQuantil()
		{
			int numclass = 6;
			listColor = new List<ColorLegend>(numclass);
			int nObsValues = listaSensores.Count;
			List<SensorValores> ordenados = new List<SensorValores>();
			ordenados.AddRange(listaSensores.OrderBy(v => v.Valor.Valor));
			listaSensores = ordenados;
			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			// Six classes give exact steps of 255 / 5 = 51, running from pure green to pure red.
			if (listColor.Capacity > 1)
			{
				deltaR = (endColor.Red - startColor.Red) / (listColor.Capacity - 1);
				deltaG = (endColor.Green - startColor.Green) / (listColor.Capacity - 1);
				deltaB = (endColor.Blue - startColor.Blue) / (listColor.Capacity - 1);
			}

			// Example: 200 readings give numdiv 10, so breaks at indices 10, 50, 100, 150 and 190,
			// and the top at index 199. Below 20 readings numdiv is 0: every inner break is the
			// smallest reading, the four middle classes stay empty and the last class takes
			// everything above the smallest reading.
			int numdiv = (int)(nObsValues * (0.05));

			Legendas = new Dictionary<string, LegendaFixaMapa>();

			// The first class runs from the smallest reading to the 5th-percentile value.
			Solribex.Mathematics.Model.Drawing.Color cor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(startColor.Red, startColor.Green, startColor.Blue);
			double valorDe = listaSensores[0].Valor.Valor;
			double valorAte = listaSensores[numdiv].Valor.Valor;
			List<SensorValores> valoresNaFaixa = listaSensores
						.Where(v => Math.Round(v.Valor.Valor, 2) <= valorAte)
						.ToList();
			AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, true, false); // first

			cor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(
				startColor.Red + deltaR,
				startColor.Green + deltaG,
				startColor.Blue + deltaB);
			// Middle classes take rounded readings above their lower break and at or below their
			// upper break, so each reading lands in one class.
			valorDe = listaSensores[numdiv].Valor.Valor;
			valorAte = listaSensores[numdiv * 5].Valor.Valor;
			valoresNaFaixa = listaSensores
					   .Where(v => Math.Round(v.Valor.Valor, 2) > valorDe && Math.Round(v.Valor.Valor, 2) <= valorAte)
					   .ToList();

			AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, false, false);


			cor =
				   Solribex.Mathematics.Model.Drawing.Color.FromArgb(
					   startColor.Red + (2 * deltaR),
					   startColor.Green + (2 * deltaG),
					   startColor.Blue + (2 * deltaB));

			valorDe = listaSensores[numdiv * 5].Valor.Valor;
			valorAte = listaSensores[numdiv * 10].Valor.Valor;
			valoresNaFaixa = listaSensores
					   .Where(v => Math.Round(v.Valor.Valor, 2) > valorDe && Math.Round(v.Valor.Valor, 2) <= valorAte)
					   .ToList();

			AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, false, false);

			cor =
				   Solribex.Mathematics.Model.Drawing.Color.FromArgb(
					   startColor.Red + (3 * deltaR),
					   startColor.Green + (3 * deltaG),
					   startColor.Blue + (3 * deltaB));

			valorDe = listaSensores[numdiv * 10].Valor.Valor;
			valorAte = listaSensores[numdiv * 15].Valor.Valor;
			valoresNaFaixa = listaSensores
					   .Where(v => Math.Round(v.Valor.Valor, 2) > valorDe && Math.Round(v.Valor.Valor, 2) <= valorAte)
					   .ToList();

			AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, false, false);

			cor =
				   Solribex.Mathematics.Model.Drawing.Color.FromArgb(
					   startColor.Red + (4 * deltaR),
					   startColor.Green + (4 * deltaG),
					   startColor.Blue + (4 * deltaB));

			valorDe = listaSensores[numdiv * 15].Valor.Valor;
			valorAte = listaSensores[numdiv * 19].Valor.Valor;
			valoresNaFaixa = listaSensores
					   .Where(v => Math.Round(v.Valor.Valor, 2) > valorDe && Math.Round(v.Valor.Valor, 2) <= valorAte)
					   .ToList();

			AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, false, false);

			cor =
				   Solribex.Mathematics.Model.Drawing.Color.FromArgb(
					   startColor.Red + (5 * deltaR),
					   startColor.Green + (5 * deltaG),
					   startColor.Blue + (5 * deltaB));

			valorDe = listaSensores[numdiv * 19].Valor.Valor;
			valorAte = listaSensores[nObsValues - 1].Valor.Valor;
			valoresNaFaixa = listaSensores
					   .Where(v => Math.Round(v.Valor.Valor, 2) > valorDe)
					   .ToList();

			// The top class runs to the largest reading, taking every reading above its lower bound.
			AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, false, true);

			// Links the six classes in order; the fixed indices match the six AdicionaLegenda
			// calls above.
			listColor[1].Anterior = listColor[0];
			listColor[0].Proximo = listColor[1];
			listColor[2].Anterior = listColor[1];
			listColor[1].Proximo = listColor[2];
			listColor[3].Anterior = listColor[2];
			listColor[2].Proximo = listColor[3];
			listColor[4].Anterior = listColor[3];
			listColor[3].Proximo = listColor[4];
			listColor[5].Anterior = listColor[4];
			listColor[4].Proximo = listColor[5];
		}

		/// <summary>
		/// Always builds thirteen classes and ignores the class count. Cuts lie at the mean ± 0.5,
		/// 1, …, 3 standard deviations, and the middle class spans mean ± 0.5σ. Readings are not
		/// sorted here.
		/// </summary>
		private void CalcLegendStandardDeviation()
		{
			int nObsValues = listaSensores.Count;

			int numclass = 13;
			listColor = new List<ColorLegend>(numclass);

			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 0, 255);
			Solribex.Mathematics.Model.Drawing.Color middleColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			List<Solribex.Mathematics.Model.Drawing.Color> lstcores = new List<Solribex.Mathematics.Model.Drawing.Color>(listColor.Capacity);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			// middle is 6, so seven colours run from blue to green in steps of 42 and six run
			// towards red, the last being (252, 3, 0).
			int middle = listColor.Capacity / 2;
			if (listColor.Capacity > 1)
			{
				deltaR = (middleColor.Red - startColor.Red) / middle;
				deltaG = (middleColor.Green - startColor.Green) / middle;
				deltaB = (middleColor.Blue - startColor.Blue) / middle;
			}
			for (int i = 0; i <= middle; i++)
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(startColor.Red + (i * deltaR),
						startColor.Green + (i * deltaG),
						startColor.Blue + (i * deltaB)));
			if (listColor.Capacity > 1)
			{
				if (listColor.Capacity % 2 == 0)
				{
					deltaR = (endColor.Red - middleColor.Red) / (middle - 1);
				deltaG = (endColor.Green - middleColor.Green) / (middle - 1);
				deltaB = (endColor.Blue - middleColor.Blue) / (middle - 1);
				}
				else
				{
					deltaR = (endColor.Red - middleColor.Red) / middle;
					deltaG = (endColor.Green - middleColor.Green) / middle;
					deltaB = (endColor.Blue - middleColor.Blue) / middle;
				}
			}
			for (int i = middle + 1; i < listColor.Capacity; i++)
			{
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(middleColor.Red + ((i - middle) * deltaR),
					middleColor.Green + ((i - middle) * deltaG),
					middleColor.Blue + ((i - middle) * deltaB)));
			}

			// Example: readings 2, 4, 4, 4, 5, 5, 7, 9 give mean 5 and σ 2, so the cuts are −1, 0,
			// 1, 2, 3, 4, 6, 7, 8, 9, 10, 11. The 5s fall in (4, 6] and the 9 in (8, 9].
			double SumX = 0;
			for (int i = 0; i < nObsValues; i++)
			{
				SumX = SumX + listaSensores[i].Valor.Valor;
			}
			double media = SumX / nObsValues;
			SumX = 0;
			for (int i = 0; i < nObsValues; i++)
			{
				SumX = SumX + Math.Pow(listaSensores[i].Valor.Valor - media, 2);
			}
			// Dividing by n rather than n − 1 gives the population deviation.
			double standardDeviation = Math.Sqrt(SumX / (nObsValues));
			Legendas = new Dictionary<string, LegendaFixaMapa>();
			// The outer labels stretch to the data range or to four deviations, whichever is wider
			// (−3 and 13 in the example above). The end classes still take every rounded reading
			// beyond ±3σ.
			AdicionaLegenda(lstcores[0], Math.Min(min, media - 4 * standardDeviation), media - 3 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) <= media - 3 * standardDeviation).ToList(), true, false);
			AdicionaLegenda(lstcores[1], media - 3 * standardDeviation, media - 2.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media - 3 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media - 2.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[2], media - 2.5 * standardDeviation, media - 2 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media - 2.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media - 2 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[3], media - 2 * standardDeviation, media - 1.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media - 2 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media - 1.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[4], media - 1.5 * standardDeviation, media - 1 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media - 1.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media - 1 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[5], media - 1 * standardDeviation, media - 0.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media - 1 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media - 0.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[6], media - 0.5 * standardDeviation, media + 0.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media - 0.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media + 0.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[7], media + 0.5 * standardDeviation, media + 1 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media + 0.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media + 1 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[8], media + 1 * standardDeviation, media + 1.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media + 1 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media + 1.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[9], media + 1.5 * standardDeviation, media + 2 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media + 1.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media + 2 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[10], media + 2 * standardDeviation, media + 2.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media + 2 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media + 2.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[11], media + 2.5 * standardDeviation, media + 3 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media + 2.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= media + 3 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[12], media + 3 * standardDeviation, Math.Max(max, media + 4 * standardDeviation), listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > media + 3 * standardDeviation).ToList(), false, true);

			// Links the thirteen classes in the order they were added above.
			listColor[1].Anterior = listColor[0];
			listColor[0].Proximo = listColor[1];
			listColor[2].Anterior = listColor[1];
			listColor[1].Proximo = listColor[2];
			listColor[3].Anterior = listColor[2];
			listColor[2].Proximo = listColor[3];
			listColor[4].Anterior = listColor[3];
			listColor[3].Proximo = listColor[4];
			listColor[5].Anterior = listColor[4];
			listColor[4].Proximo = listColor[5];
			listColor[6].Anterior = listColor[5];
			listColor[5].Proximo = listColor[6];
			listColor[7].Anterior = listColor[6];
			listColor[6].Proximo = listColor[7];
			listColor[8].Anterior = listColor[7];
			listColor[7].Proximo = listColor[8];
			listColor[9].Anterior = listColor[8];
			listColor[8].Proximo = listColor[9];
			listColor[10].Anterior = listColor[9];
			listColor[9].Proximo = listColor[10];
			listColor[11].Anterior = listColor[10];
			listColor[10].Proximo = listColor[11];
			listColor[12].Anterior = listColor[11];
			listColor[11].Proximo = listColor[12];
		}
		/// <summary>
		/// Same thirteen cuts, but the mean and σ come only from the sorted readings between the 5%
		/// and 95% positions, so extreme readings do not widen the classes.
		/// </summary>
		private void CalcLegendStandardDeviationQuantil()
		{
			int nObsValues = listaSensores.Count;
			int numclass = 13;
			listColor = new List<ColorLegend>(numclass);
			List<SensorValores> ordenados = new List<SensorValores>();
			ordenados.AddRange(listaSensores.OrderBy(v => v.Valor.Valor));
			listaSensores = ordenados;

			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 0, 255);
			Solribex.Mathematics.Model.Drawing.Color middleColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			List<Solribex.Mathematics.Model.Drawing.Color> lstcores = new List<Solribex.Mathematics.Model.Drawing.Color>(listColor.Capacity);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			int middle = listColor.Capacity / 2;
			if (listColor.Capacity > 1)
			{
				deltaR = (middleColor.Red - startColor.Red) / middle;
				deltaG = (middleColor.Green - startColor.Green) / middle;
				deltaB = (middleColor.Blue - startColor.Blue) / middle;
			}
			for (int i = 0; i <= middle; i++)
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(startColor.Red + (i * deltaR),
						startColor.Green + (i * deltaG),
						startColor.Blue + (i * deltaB)));
			if (listColor.Capacity > 1)
			{
				if (listColor.Capacity % 2 == 0)
				{
					deltaR = (endColor.Red - middleColor.Red) / (middle - 1);
				deltaG = (endColor.Green - middleColor.Green) / (middle - 1);
				deltaB = (endColor.Blue - middleColor.Blue) / (middle - 1);
				}
				else
				{
					deltaR = (endColor.Red - middleColor.Red) / middle;
					deltaG = (endColor.Green - middleColor.Green) / middle;
					deltaB = (endColor.Blue - middleColor.Blue) / middle;
				}
			}
			for (int i = middle + 1; i < listColor.Capacity; i++)
			{
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(middleColor.Red + ((i - middle) * deltaR),
					middleColor.Green + ((i - middle) * deltaG),
					middleColor.Blue + ((i - middle) * deltaB)));
			}

			// Example: 100 readings give numdiv 5, so the statistics use sorted indices 5 to 94.
			int numdiv = (int)(nObsValues * (0.05));
			int i1 = numdiv;
			int i2 = numdiv * 19;
			double SumX;
			SumX = 0;
			for (int i = i1; i < i2; i++)
			{
				SumX = SumX + listaSensores[i].Valor.Valor;
			}
			// Below 20 readings the window is empty: the mean falls back to 1 and σ to 0, so every
			// cut sits at 1. The first class then takes readings up to 1 and the last takes those
			// above it.
			double averageQuantil = (i2 - i1 > 0) ? SumX / (i2 - i1) : 1;
			SumX = 0;
			if (i2 - i1 > 0)
				for (int i = i1; i < i2; i++)
				{
					SumX = SumX + Math.Pow(listaSensores[i].Valor.Valor - averageQuantil, 2);
				}
			double standardDeviation = (i2 - i1 > 0) ? Math.Sqrt(SumX / (i2 - i1)) : 0;
			Legendas = new Dictionary<string, LegendaFixaMapa>();
			// The outer labels are built as in CalcLegendStandardDeviation, but around the trimmed
			// mean.
			AdicionaLegenda(lstcores[0], Math.Min(min, averageQuantil - 4 * standardDeviation), averageQuantil - 3 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) <= averageQuantil - 3 * standardDeviation).ToList(), true, false);
			AdicionaLegenda(lstcores[1], averageQuantil - 3 * standardDeviation, averageQuantil - 2.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 3 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 2.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[2], averageQuantil - 2.5 * standardDeviation, averageQuantil - 2 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 2.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 2 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[3], averageQuantil - 2 * standardDeviation, averageQuantil - 1.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 2 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 1.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[4], averageQuantil - 1.5 * standardDeviation, averageQuantil - 1 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 1.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 1 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[5], averageQuantil - 1 * standardDeviation, averageQuantil - 0.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 1 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 0.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[6], averageQuantil - 0.5 * standardDeviation, averageQuantil + 0.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 0.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 0.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[7], averageQuantil + 0.5 * standardDeviation, averageQuantil + 1 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 0.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 1 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[8], averageQuantil + 1 * standardDeviation, averageQuantil + 1.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 1 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 1.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[9], averageQuantil + 1.5 * standardDeviation, averageQuantil + 2 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 1.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 2 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[10], averageQuantil + 2 * standardDeviation, averageQuantil + 2.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 2 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 2.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[11], averageQuantil + 2.5 * standardDeviation, averageQuantil + 3 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 2.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 3 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[12], averageQuantil + 3 * standardDeviation, Math.Max(max, averageQuantil + 4 * standardDeviation), listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 3 * standardDeviation).ToList(), false, true);

			listColor[1].Anterior = listColor[0];
			listColor[0].Proximo = listColor[1];
			listColor[2].Anterior = listColor[1];
			listColor[1].Proximo = listColor[2];
			listColor[3].Anterior = listColor[2];
			listColor[2].Proximo = listColor[3];
			listColor[4].Anterior = listColor[3];
			listColor[3].Proximo = listColor[4];
			listColor[5].Anterior = listColor[4];
			listColor[4].Proximo = listColor[5];
			listColor[6].Anterior = listColor[5];
			listColor[5].Proximo = listColor[6];
			listColor[7].Anterior = listColor[6];
			listColor[6].Proximo = listColor[7];
			listColor[8].Anterior = listColor[7];
			listColor[7].Proximo = listColor[8];
			listColor[9].Anterior = listColor[8];
			listColor[8].Proximo = listColor[9];
			listColor[10].Anterior = listColor[9];
			listColor[9].Proximo = listColor[10];
			listColor[11].Anterior = listColor[10];
			listColor[10].Proximo = listColor[11];
			listColor[12].Anterior = listColor[11];
			listColor[11].Proximo = listColor[12];
		}

		/// <summary>
		/// Like the trimmed-deviation legend, except that the first class runs from min to the
		/// reading at the 5% position and the last from the reading at the 95% position to max. The
		/// eleven classes between them keep the trimmed-deviation cuts.
		/// </summary>
		private void CalcLegendStandardDeviationQuantilMinMax()
		{
			int nObsValues = listaSensores.Count;
			int numclass = 13;
			listColor = new List<ColorLegend>(numclass);
			List<SensorValores> ordenados = new List<SensorValores>();
			ordenados.AddRange(listaSensores.OrderBy(v => v.Valor.Valor));
			listaSensores = ordenados;

			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 0, 255);
			Solribex.Mathematics.Model.Drawing.Color middleColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			List<Solribex.Mathematics.Model.Drawing.Color> lstcores = new List<Solribex.Mathematics.Model.Drawing.Color>(listColor.Capacity);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			int middle = listColor.Capacity / 2;
			if (listColor.Capacity > 1)
			{
				deltaR = (middleColor.Red - startColor.Red) / middle;
				deltaG = (middleColor.Green - startColor.Green) / middle;
				deltaB = (middleColor.Blue - startColor.Blue) / middle;
			}
			for (int i = 0; i <= middle; i++)
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(startColor.Red + (i * deltaR),
						startColor.Green + (i * deltaG),
						startColor.Blue + (i * deltaB)));
			if (listColor.Capacity > 1)
			{
				if (listColor.Capacity % 2 == 0)
				{
					deltaR = (endColor.Red - middleColor.Red) / (middle - 1);
				deltaG = (endColor.Green - middleColor.Green) / (middle - 1);
				deltaB = (endColor.Blue - middleColor.Blue) / (middle - 1);
				}
				else
				{
					deltaR = (endColor.Red - middleColor.Red) / middle;
					deltaG = (endColor.Green - middleColor.Green) / middle;
					deltaB = (endColor.Blue - middleColor.Blue) / middle;
				}
			}
			for (int i = middle + 1; i < listColor.Capacity; i++)
			{
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(middleColor.Red + ((i - middle) * deltaR),
					middleColor.Green + ((i - middle) * deltaG),
					middleColor.Blue + ((i - middle) * deltaB)));
			}

			int numdiv = (int)(nObsValues * (0.05));
			int i1 = numdiv;
			int i2 = numdiv * 19;
			double SumX;
			SumX = 0;
			for (int i = i1; i < i2; i++)
			{
				SumX = SumX + listaSensores[i].Valor.Valor;
			}
			double averageQuantil = (i2 - i1 > 0) ? SumX / (i2 - i1) : 1;
			SumX = 0;
			if (i2 - i1 > 0)
				for (int i = i1; i < i2; i++)
				{
					SumX = SumX + Math.Pow(listaSensores[i].Valor.Valor - averageQuantil, 2);
				}
			double standardDeviation = (i2 - i1 > 0) ? Math.Sqrt(SumX / (i2 - i1)) : 0;
			// i2 is 19·⌊0.05·n⌋, at most 95% of the count, so it stays inside the list. Below 20
			// readings both percentile readings are the smallest reading.
			double valorPercentil5 = listaSensores[i1].Valor.Valor;
			double valorPercentil95 = listaSensores[i2].Valor.Valor;
			Legendas = new Dictionary<string, LegendaFixaMapa>();
			// The first class is bounded by the 5% reading instead of a deviation cut.
			AdicionaLegenda(lstcores[0], min, valorPercentil5, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) <= valorPercentil5).ToList(), true, false);
			AdicionaLegenda(lstcores[1], averageQuantil - 3 * standardDeviation, averageQuantil - 2.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 3 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 2.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[2], averageQuantil - 2.5 * standardDeviation, averageQuantil - 2 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 2.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 2 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[3], averageQuantil - 2 * standardDeviation, averageQuantil - 1.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 2 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 1.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[4], averageQuantil - 1.5 * standardDeviation, averageQuantil - 1 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 1.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 1 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[5], averageQuantil - 1 * standardDeviation, averageQuantil - 0.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 1 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil - 0.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[6], averageQuantil - 0.5 * standardDeviation, averageQuantil + 0.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil - 0.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 0.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[7], averageQuantil + 0.5 * standardDeviation, averageQuantil + 1 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 0.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 1 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[8], averageQuantil + 1 * standardDeviation, averageQuantil + 1.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 1 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 1.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[9], averageQuantil + 1.5 * standardDeviation, averageQuantil + 2 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 1.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 2 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[10], averageQuantil + 2 * standardDeviation, averageQuantil + 2.5 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 2 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 2.5 * standardDeviation).ToList(), false, false);
			AdicionaLegenda(lstcores[11], averageQuantil + 2.5 * standardDeviation, averageQuantil + 3 * standardDeviation, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > averageQuantil + 2.5 * standardDeviation && Math.Round(v.Valor.Valor, 2) <= averageQuantil + 3 * standardDeviation).ToList(), false, false);
			// The last class starts at the 95% reading and takes every rounded reading above it.
			AdicionaLegenda(lstcores[12], valorPercentil95, max, listaSensores.Where(v => Math.Round(v.Valor.Valor, 2) > valorPercentil95).ToList(), false, true);

			listColor[1].Anterior = listColor[0];
			listColor[0].Proximo = listColor[1];
			listColor[2].Anterior = listColor[1];
			listColor[1].Proximo = listColor[2];
			listColor[3].Anterior = listColor[2];
			listColor[2].Proximo = listColor[3];
			listColor[4].Anterior = listColor[3];
			listColor[3].Proximo = listColor[4];
			listColor[5].Anterior = listColor[4];
			listColor[4].Proximo = listColor[5];
			listColor[6].Anterior = listColor[5];
			listColor[5].Proximo = listColor[6];
			listColor[7].Anterior = listColor[6];
			listColor[6].Proximo = listColor[7];
			listColor[8].Anterior = listColor[7];
			listColor[7].Proximo = listColor[8];
			listColor[9].Anterior = listColor[8];
			listColor[8].Proximo = listColor[9];
			listColor[10].Anterior = listColor[9];
			listColor[9].Proximo = listColor[10];
			listColor[11].Anterior = listColor[10];
			listColor[10].Proximo = listColor[11];
			listColor[12].Anterior = listColor[11];
			listColor[11].Proximo = listColor[12];
		}
		/// <summary>
		/// Cuts the range into listColor.Capacity equal widths coloured from green to red.
		/// </summary>
		private void CalcLegendSameRange()
		{
			double start = min;
			double step;
			// With a percentage the width becomes 2·(1 − p / 100) times the plain width. Example
			// with range 0 to 100 in 5 classes: p of 0 or 50 gives 20; p 25 gives 30, so cuts run
			// to 150; p 75 gives 10, so cuts stop at 50 and the last class takes everything above
			// 40.
			if (percentual == 0)
			{
				step = (max - min) / listColor.Capacity;
			}
			else
			{
				double step0 = (max - min) / listColor.Capacity;
				step = (step0 - (step0) * (percentual / 100)) * 2;
			}
			// Mudança do intervalo de cores
			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			if (listColor.Capacity > 1)
			{
				deltaR = (endColor.Red - startColor.Red) / (listColor.Capacity - 1);
				deltaG = (endColor.Green - startColor.Green) / (listColor.Capacity - 1);
				deltaB = (endColor.Blue - startColor.Blue) / (listColor.Capacity - 1);
			}

			// Keys restart at "0", which the ListFix and ListPercent lookups rely on.
			Legendas = new Dictionary<string, LegendaFixaMapa>();
			//cria lista de legendas
			for (int i = 0; i < listColor.Capacity; i++)
			{
				// The end classes drop one side of the filter, so readings below the first cut or
				// above the last cut still get a class.
				bool firstItem = i == 0;
				bool lastitem = i == listColor.Capacity - 1;

				Solribex.Mathematics.Model.Drawing.Color cor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(
					startColor.Red + (i * deltaR),
					startColor.Green + (i * deltaG),
					startColor.Blue + (i * deltaB));
				double valorDe = start;
				double valorAte = start + step;
				// Readings are rounded to two decimals (banker's rounding by default) before being
				// compared with the unrounded cuts, so 20.004 counts as 20 and falls in the class
				// ending at 20.
				List<SensorValores> valoresNaFaixa = listaSensores
							.Where(v => (firstItem || Math.Round(v.Valor.Valor, 2) > valorDe) && (lastitem || Math.Round(v.Valor.Valor, 2) <= valorAte))
							.ToList();
				AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, firstItem, lastitem);
				
				if (i > 0)
				{
					listColor[i].Anterior = listColor[i - 1];
					listColor[i - 1].Proximo = listColor[i];
				}
				start = start + step;
			}
		}
		/// <summary>
		/// Scans listColor in the order classes were added and returns the colour of the first one
		/// whose IsAt accepts the value.
		/// </summary>
		public Solribex.Mathematics.Model.Drawing.Color GetLegend(double value)
		{
			// Double.CompareTo treats NaN as equal to NaN, so this test catches NaN, which ==
			// would not.
			if (value.CompareTo(double.NaN) == 0) return defaultColor;

			foreach (ColorLegend color in listColor)
			{
				if (color.IsAt(value))
				{
					return color.Cor;
				}
			}
			return defaultColor;
		}
		public override string ToString()
		{
			return product + ": Min" + min.ToString(System.Globalization.CultureInfo.CurrentCulture);
		}
		/// <summary>
		/// Rebuilds the eight bands around the mean of the readings, using the ±1, ±3, ±5 ×
		/// percentual pattern and clamping negatives to 0. This replaces the list the constructor
		/// sorted.
		/// </summary>
		private void PreencheListValues()
		{
			float media = listaSensores.Select(v => v.Valor.Valor).Average();

			listFloat.Clear();
			// With percentual 0, as set by every constructor except the one taking a double, the
			// six inner breaks collapse onto the mean: a mean of 50 gives 0, 50, 50, 50, 50, 50,
			// 50, 150. With percentual 10 the breaks are 0, 25, 35, 45, 55, 65, 75, 150.
			listFloat.Add(media - 2 * media > 0 ? media - 2 * media : 0);
			listFloat.Add(media - (float)percentual * 5 / 100 * media > 0 ? media - (float)percentual * 5 / 100 * media : 0);
			listFloat.Add(media - (float)percentual * 3 / 100 * media > 0 ? media - (float)percentual * 3 / 100 * media : 0);
			listFloat.Add(media - (float)percentual * 1 / 100 * media > 0 ? media - (float)percentual * 1 / 100 * media : 0);
			listFloat.Add(media + (float)percentual * 1 / 100 * media > 0 ? media + (float)percentual * 1 / 100 * media : 0);
			listFloat.Add(media + (float)percentual * 3 / 100 * media > 0 ? media + (float)percentual * 3 / 100 * media : 0);
			listFloat.Add(media + (float)percentual * 5 / 100 * media > 0 ? media + (float)percentual * 5 / 100 * media : 0);
			listFloat.Add(media + 2 * media > 0 ? media + 2 * media : 0);

			// Seven colour bands, one per pair of consecutive breaks, which is why ListValues
			// ignores the class count passed to CalcLegend.
			listColor = new List<ColorLegend>(listFloat.Count - 1);
		}
		/// <summary>
		/// Recolours an equal-range legend. It rebuilds listColor from the Legendas entries and
		/// gives each class one of four fixed colours when its Nome matches the corresponding name,
		/// and a palette colour by position otherwise.
		/// </summary>
		private void CalcLegendListFix()
		{
			// Legendas is always empty on entry from CalcLegend, so the equal-range pass always
			// runs first and supplies the ranges and names.
			if (Legendas.Count == 0)
				CalcLegendSameRange();
			// One class per display entry, so the class count equals the equal-range count.
			listColor = new List<ColorLegend>(Legendas.Count);

			// Three bands or fewer take SectorColorsFix and more take SectorColors; the two
			// branches are otherwise the same.
			if (listColor.Capacity <= 3)
			{
				for (int i = 0; i < listColor.Capacity; i++)
				{
					if (Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome == "Válvula ao mínimo")
					{
						listColor.Add(new ColorLegend(blueColor,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}
					else if (Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome == "Válvula ao máximo")
					{
						listColor.Add(new ColorLegend(redColor,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}
					else if (Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome == "Atuador Parado")
					{
						listColor.Add(new ColorLegend(greenColor,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}
					else if (Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome == "Válvula suja")
					{
						listColor.Add(new ColorLegend(yellowColor,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}
					else
					{
						// The index wraps with modulo, so positions beyond the palette's length
						// reuse colours from its start.
						listColor.Add(new ColorLegend(Solribex.Mathematics.Model.Drawing.Color.FromArgb(SectorColorsFix[i % SectorColorsFix.Length]),
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}

					if (i > 0)
					{
						listColor[i].Anterior = listColor[i - 1];
						listColor[i - 1].Proximo = listColor[i];
					}

					// Writes the chosen colour back into the display entry so Legendas and
					// listColor agree; the brush alpha is fixed at 255.
					Solribex.Mathematics.Model.Drawing.Color cor = listColor[i].Cor;
					Legendas[i.ToString(culture)].Cor = cor;
					Legendas[i.ToString(culture)].CorLegenda = new SolidColorBrush(new Avalonia.Media.Color(255, (byte)cor.Red, (byte)cor.Green, (byte)cor.Blue), 1.0);
				}
			}
			else
			{
				for (int i = 0; i < listColor.Capacity; i++)
				{
					if (Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome == "Válvula ao mínimo")
					{
						listColor.Add(new ColorLegend(blueColor,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}
					else if (Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome == "Válvula ao máximo")
					{
						listColor.Add(new ColorLegend(redColor,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}
					else if (Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome == "Atuador Parado")
					{
						listColor.Add(new ColorLegend(greenColor,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}
					else if (Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome == "Válvula suja")
					{
						listColor.Add(new ColorLegend(yellowColor,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}
					else
					{
						listColor.Add(new ColorLegend(Solribex.Mathematics.Model.Drawing.Color.FromArgb(SectorColors[i % SectorColors.Length]),
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
							Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
					}

					if (i > 0)
					{
						listColor[i].Anterior = listColor[i - 1];
						listColor[i - 1].Proximo = listColor[i];
					}

					Solribex.Mathematics.Model.Drawing.Color cor = listColor[i].Cor;
					Legendas[i.ToString(culture)].Cor = cor;
					Legendas[i.ToString(culture)].CorLegenda = new SolidColorBrush(new Avalonia.Media.Color(255, (byte)cor.Red, (byte)cor.Green, (byte)cor.Blue), 1.0);
				}
			}
		}
		/// <summary>
		/// Takes the ranges of an equal-range pass but builds one class fewer, from entries 0 to
		/// Count − 2, coloured from blue through green to red. The last entry stays in Legendas
		/// with its equal-range colour.
		/// </summary>
		private void CalcLegendListPercent()
		{
			if (Legendas.Count == 0)
				CalcLegendSameRange();
            // With the minimum of two entries the capacity is 1: the deltas stay 0 and the single
            // class is blue.
            listColor = new List<ColorLegend>(Legendas.Count - 1);
			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 0, 255);
			Solribex.Mathematics.Model.Drawing.Color middleColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			List<Solribex.Mathematics.Model.Drawing.Color> lstcores = new List<Solribex.Mathematics.Model.Drawing.Color>(listColor.Capacity);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			int middle = listColor.Capacity / 2;
			middle = middle > 1 ? middle : 2;

			if (listColor.Capacity > 1)
			{
				deltaR = (middleColor.Red - startColor.Red) / middle;
				deltaG = (middleColor.Green - startColor.Green) / middle;
				deltaB = (middleColor.Blue - startColor.Blue) / middle;
			}
			for (int i = 0; i <= middle; i++)
			{
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(startColor.Red + (i * deltaR),
						startColor.Green + (i * deltaG),
						startColor.Blue + (i * deltaB)));
			}
			if (listColor.Capacity > 1)
			{
				if (listColor.Capacity % 2 == 0)
				{
					deltaR = (endColor.Red - middleColor.Red) / (middle - 1);
				deltaG = (endColor.Green - middleColor.Green) / (middle - 1);
				deltaB = (endColor.Blue - middleColor.Blue) / (middle - 1);
				}
				else
				{
					deltaR = (endColor.Red - middleColor.Red) / middle;
					deltaG = (endColor.Green - middleColor.Green) / middle;
					deltaB = (endColor.Blue - middleColor.Blue) / middle;
				}
			}
			for (int i = middle + 1; i < listColor.Capacity; i++)
			{
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(middleColor.Red + ((i - middle) * deltaR),
					middleColor.Green + ((i - middle) * deltaG),
					middleColor.Blue + ((i - middle) * deltaB)));
			}


			// Each class takes its range and name from the entry with the same key and writes its
			// new colour back into that entry.
			for (int i = 0; i < listColor.Capacity; i++)
			{
				Solribex.Mathematics.Model.Drawing.Color cor = lstcores[i];
				
				listColor.Add(new ColorLegend(cor,
					Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorDe,
					Legendas[i.ToString(CultureInfo.CurrentCulture)].ValorAte, listaSensores.Count, Legendas[i.ToString(CultureInfo.CurrentCulture)].Nome));
				
				Legendas[i.ToString(culture)].Cor = cor;
				Legendas[i.ToString(culture)].CorLegenda = new SolidColorBrush(new Avalonia.Media.Color(255, (byte)cor.Red, (byte)cor.Green, (byte)cor.Blue), 1.0);
				if (i > 0)
				{
					listColor[i].Anterior = listColor[i - 1];
					listColor[i - 1].Proximo = listColor[i];
				}
			}
			// Closes the chain into a ring, so following Proximo cycles through the classes
			// instead of ending; with one class it points to itself.
			listColor[listColor.Capacity - 1].Proximo = listColor[0];
		}
		/// <summary>
		/// Cuts bands between consecutive breaks, colours them from green to red and counts
		/// readings as the equal-range method does. The break list must hold at least Capacity + 1
		/// values; an empty list returns without adding classes.
		/// </summary>
		private void  CalcLegendListValue(IList<float> listFloat)
		{                     
			if (listFloat.Count == 0) return;
			listFloat.ToList().Sort();
			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			if (listColor.Capacity > 1)
			{
				deltaR = (endColor.Red - startColor.Red) / (listColor.Capacity - 1);
				deltaG = (endColor.Green - startColor.Green) / (listColor.Capacity - 1);
				deltaB = (endColor.Blue - startColor.Blue) / (listColor.Capacity - 1);
			}

			// A fresh dictionary, so the keys of these bands restart at "0".
			Legendas = new Dictionary<string, LegendaFixaMapa>();

			for (int i = 0; i < listColor.Capacity; i++)
			{

				bool firstItem = i == 0;
				bool lastitem = i == listColor.Capacity - 1;

				Solribex.Mathematics.Model.Drawing.Color cor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(
					startColor.Red + (i * deltaR),
					startColor.Green + (i * deltaG),
					startColor.Blue + (i * deltaB));
				// Band i spans breaks i and i + 1; for example, with breaks 0, 90, 94, …, 300,
				// band 1 takes rounded readings in (90, 94].
				double valorDe = listFloat[i];
				double valorAte = listFloat[i + 1];
				List<SensorValores> valoresNaFaixa = listaSensores
							.Where(v => (firstItem || Math.Round(v.Valor.Valor, 2) > valorDe) && (lastitem || Math.Round(v.Valor.Valor, 2) <= valorAte))
							.ToList();
				AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, firstItem, lastitem);
				if (i > 0)
				{
					listColor[i].Anterior = listColor[i - 1];
					listColor[i - 1].Proximo = listColor[i];
				}
			}
		}
		/// <summary>
		/// Puts the readings up to the 5% position in the first class and those above the 95%
		/// position in the last. The Capacity − 2 classes in between have equal widths, so outliers
		/// get their own end classes without stretching the middle ones.
		/// </summary>
		private void CalcLegendSameRangeQuantil()
		{
			int nObsValues = listaSensores.Count;
			// The sorted copy is needed for the index-based percentiles below.
			List<SensorValores> ordenados = new List<SensorValores>();
			ordenados.AddRange(listaSensores.OrderBy(v => v.Valor.Valor));
			listaSensores = ordenados;

			Solribex.Mathematics.Model.Drawing.Color startColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 0, 255);
			Solribex.Mathematics.Model.Drawing.Color middleColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(0, 255, 0);
			Solribex.Mathematics.Model.Drawing.Color endColor = Solribex.Mathematics.Model.Drawing.Color.FromArgb(255, 0, 0);
			List<Solribex.Mathematics.Model.Drawing.Color> lstcores = new List<Solribex.Mathematics.Model.Drawing.Color>(listColor.Capacity);
			int deltaR = 0, deltaG = 0, deltaB = 0;
			int middle = listColor.Capacity / 2;
			middle = middle > 1 ? middle : 2;
			if (listColor.Capacity > 1)
			{
				deltaR = (middleColor.Red - startColor.Red) / middle;
				deltaG = (middleColor.Green - startColor.Green) / middle;
				deltaB = (middleColor.Blue - startColor.Blue) / middle;
			}
			for (int i = 0; i <= middle; i++)
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(startColor.Red + (i * deltaR),
						startColor.Green + (i * deltaG),
						startColor.Blue + (i * deltaB)));
			if (listColor.Capacity > 1)
			{
				if (listColor.Capacity % 2 == 0)
				{
					deltaR = (endColor.Red - middleColor.Red) / (middle - 1);
					deltaG = (endColor.Green - middleColor.Green) / (middle - 1);
					deltaB = (endColor.Blue - middleColor.Blue) / (middle - 1);
				}
				else
				{
					deltaR = (endColor.Red - middleColor.Red) / middle;
					deltaG = (endColor.Green - middleColor.Green) / middle;
					deltaB = (endColor.Blue - middleColor.Blue) / middle;
				}
			}
			for (int i = middle + 1; i < listColor.Capacity; i++)
			{
				lstcores.Add(Solribex.Mathematics.Model.Drawing.Color.FromArgb(middleColor.Red + ((i - middle) * deltaR),
					middleColor.Green + ((i - middle) * deltaG),
					middleColor.Blue + ((i - middle) * deltaB)));
			}

			int numdiv = (int)(nObsValues * (0.05));
			double valorInicio = listaSensores[numdiv].Valor.Valor;
			double valorFim = listaSensores[numdiv * 19].Valor.Valor;
			// Example: 200 readings with 12 at index 10 and 48 at index 190, in 8 classes, give a
			// step of 36 / 6 = 6 and middle classes (12, 18] … (42, 48]. With two classes the
			// divisor is 0, the step is not finite and the loop below does not run.
			double step = (valorFim - valorInicio) / (listColor.Capacity - 2);
			Legendas = new Dictionary<string, LegendaFixaMapa>();

			// The first class runs from the smallest reading to the 5% reading and takes every
			// rounded reading at or below it.
			Solribex.Mathematics.Model.Drawing.Color cor = lstcores[0];
			double valorDe = listaSensores[0].Valor.Valor;
			double valorAte = listaSensores[numdiv].Valor.Valor;
			List<SensorValores> valoresNaFaixa = listaSensores
						.Where(v => Math.Round(v.Valor.Valor, 2) <= valorAte)
						.ToList();
			AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, true, false);

			// valorDe and valorAte are reassigned on each pass, but ToList runs the filter at
			// once, so each class is filtered with its own bounds.
			for (int i = 1; i < listColor.Capacity - 1; i++)
			{
				cor = lstcores[i];
				valorDe = valorInicio;
				valorAte = valorInicio + step;
				valoresNaFaixa = listaSensores
						   .Where(v => Math.Round(v.Valor.Valor, 2) > valorDe && Math.Round(v.Valor.Valor, 2) <= valorAte)
						   .ToList();
				AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, false, false);

				listColor[i].Anterior = listColor[i - 1];
				listColor[i - 1].Proximo = listColor[i];
				valorInicio = valorInicio + step;
			}

			cor = lstcores[listColor.Capacity - 1];
			valorDe = listaSensores[numdiv * 19].Valor.Valor;
			valorAte = listaSensores[nObsValues - 1].Valor.Valor;
			valoresNaFaixa = listaSensores
					   .Where(v => Math.Round(v.Valor.Valor, 2) > valorDe)
					   .ToList();
			AdicionaLegenda(cor, valorDe, valorAte, valoresNaFaixa, false, true);

			listColor[1].Anterior = listColor[0];
			listColor[0].Proximo = listColor[1];
			// The last class is added after the loop, so it is linked to its predecessor here.
			listColor[listColor.Capacity - 1].Anterior = listColor[listColor.Capacity - 2];
			listColor[listColor.Capacity - 2].Proximo = listColor[listColor.Capacity - 1];
		}
		/// <summary>
		/// Builds display entries straight from a list of breaks, one entry per break rather than
		/// one per gap. It replaces Legendas and leaves listColor untouched.
		/// </summary>
		private void AdicionaLegenda(string nome, List<float> listaValores)
		{
			// Any existing entries are discarded, so only the last list passed in remains.
			Legendas = new Dictionary<string, LegendaFixaMapa>();
			for (int i = 0; i < listaValores.Count; i++)
			{
				bool firstItem = i == 0;
				bool lastitem = i == listaValores.Count - 1;
				// Entry i runs from the previous break minus 0.01 (0 for the first entry) to break
				// i, both rounded to two decimals. For example, with breaks 0, 90, 94, entry 2
				// runs from 89.99 to 94 and counts rounded readings in (89.99, 94]; the last entry
				// has no upper limit.
				float valorDe = (float)Math.Round(firstItem ? 0 : listaValores[i - 1] - 0.01, 2);
				float valorAte = (float)Math.Round(listaValores[i], 2);
				List<SensorValores> valoresNaFaixa = listaSensores
							.Where(v => (firstItem || Math.Round(v.Valor.Valor, 2) > valorDe) && (lastitem || Math.Round(v.Valor.Valor, 2) <= valorAte))
							.ToList();
				int totalNaFaixa = valoresNaFaixa.Count;
				// The first reading and the sum use unrounded values with a half-open test, lower
				// bound included and upper excluded. A reading exactly on a break is therefore
				// counted in totalNaFaixa but left out of the sum.
				SensorValores? primeiroNaFaixa = valoresNaFaixa.Where(v => (firstItem || v.Valor.Valor >= valorDe) && (lastitem || v.Valor.Valor < valorAte)).FirstOrDefault();
				double hectaretotal = primeiroNaFaixa?.HectareTotal != null ? primeiroNaFaixa.HectareTotal.Value.Value : 0;
				float sumValuesInRange = valoresNaFaixa.Where(v => (firstItem || v.Valor.Valor >= valorDe) && (lastitem || v.Valor.Valor < valorAte)).Sum(v => v.Valor.Valor);
				float sumValues = listaSensores.Sum(v => v.Valor.Valor);
				double area = sumValuesInRange * sumValues / 100;
				LegendaFixaMapa legenda = new LegendaFixaMapa(nome, valorDe, valorAte, (float)Math.Round(area, 2), (float)hectaretotal, totalNaFaixa, 1.0f, firstItem, lastitem);
				Legendas.Add(Legendas.Count.ToString(culture), legenda);
			}
		}
		/// <summary>
		/// Records one class: a display entry under the next free key, holding the class's share of
		/// the readings' total, the hectare figure of its first reading and its count, plus a
		/// ColorLegend with the same range appended to listColor. Callers must add classes in
		/// order, because keys and listColor indices follow the call order and the linking code
		/// relies on those indices.
		/// </summary>
		private void AdicionaLegenda(Solribex.Mathematics.Model.Drawing.Color cor, double valorDe, double valorAte, IList<SensorValores> valoresNaFaixa, bool first, bool last)
		{
			int totalNaFaixa = valoresNaFaixa.Count;
			SensorValores? primeiroNaFaixa = valoresNaFaixa?.FirstOrDefault();

			// Only the first reading in the range supplies HectareTotal; an empty range or a
			// missing figure gives 0.
			double hectaretotal = primeiroNaFaixa?.HectareTotal != null ? primeiroNaFaixa.HectareTotal.Value.Value : 0;
			float sumValuesInRange = valoresNaFaixa.Sum(v => v.Valor.Valor);
			float sumValues = listaSensores.Sum(v => v.Valor.Valor);
			// The share is of the summed reading values, not of the count: readings 1, 2, 3, 4
			// with 3 and 4 in range give 7 / 10 · 100 = 70. A total of 0 makes the float division
			// NaN or infinite.
			double percent = sumValuesInRange / sumValues * 100;
			LegendaFixaMapa legenda = new LegendaFixaMapa(typeLegend.ToString(), (float)valorDe, (float)valorAte, (float)Math.Round(percent, 2), (float)hectaretotal, totalNaFaixa, 1.0f, first, last);

			// Each key is the entry count before the add, so keys run "0", "1", … in call order.
			string chave = Legendas.Count.ToString(culture);

			Legendas.Add(chave, legenda);

			Legendas[chave].Cor = cor;
			Legendas[chave].CorLegenda = new SolidColorBrush(new Avalonia.Media.Color(255, (byte)cor.Red, (byte)cor.Green, (byte)cor.Blue), 1.0);

			// Unlike the direct construction in the first constructor, this ColorLegend gets the
			// number of readings inside its range.
			listColor.Add(new ColorLegend(cor, valorDe, valorAte, totalNaFaixa));
		}
	}
}
