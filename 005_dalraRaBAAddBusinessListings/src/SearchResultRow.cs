using ESRI.ArcGIS.Geometry;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Интерфейс, представляющий запись таблицы результатов поиска
    /// </summary>
    abstract class SearchResultRow
    {
        /// <summary>
        /// Object ID of the source record, independent of the row's position in the result.
        /// </summary>
        public abstract int Oid { get; }

        /// <summary>
        /// Копия фигуры
        /// </summary>
        public abstract IGeometry GetShapeCopy();

        /// <summary>
        /// Доступ по индексу поля к данным в строке
        /// </summary>
        /// <param name="index">Индекс поля</param>
        public abstract object GetValue(int index);

        /// <summary>
        /// Extra data attached to the row by the implementation, which may be null.
        /// </summary>
        internal abstract object Tag { get; }
    }
}
