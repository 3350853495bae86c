namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;

/// <summary>
/// Representa um valor de um sensor específico.
/// </summary>
public class SensorValores
{
    /// <summary>
    /// The constructor stores its arguments as given and checks none of them, so only hectareTotal
    /// is meant to be null, for a map whose covered area is unknown.
    /// </summary>
    public SensorValores(IdentidadeSensor identidadeSensor, Sensor sensor, ValorSensor valor, Hectare? hectareTotal)
    {
        IdentidadeSensor = identidadeSensor;
        Sensor = sensor;
        Valor = valor;
        HectareTotal = hectareTotal;
    }
    /// <summary>
    /// All four properties have public setters, so a holder of this object can swap the sensor or
    /// value after construction.
    /// </summary>
    public IdentidadeSensor IdentidadeSensor { get; set; }

    /// <summary>
    /// ***_DE QUAL_*** sensor o valor é oriundo...
    /// </summary>
    public Sensor Sensor { get; set; }

    /// <summary>
    /// O valor, naturalmente...
    /// </summary>
    public ValorSensor Valor {get;set;}

    /// <summary>
    /// A quantas hectares o mapa cobre (origem de valor)
    /// </summary>
    public Hectare? HectareTotal { get; set; }
}
