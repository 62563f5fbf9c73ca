namespace SoldaVel.Mobile.Worker.XML
{
    using Xamarin.Forms;
    using System.Xml;
    using SoldaVel.Mobile.Model.Visit;
    using Newtonsoft.Json;
    using SoldaVel.Mobile.Model;
    using System;
    using SoldaVel.Mobile.Helper.XML;
    using SoldaVel.Mobile.Helper;
    using SoldaVel.Mobile.Services;
    using SoldaVel.Mobile.SQLiteManager.lorlarix;

    public class wXML : WorkerBase
    {
        public wXML()
        {
        }

        /// <summary>
        /// Verilen xml serialize edip istenen nesnede dönderildi.
        /// </summary>
        /// <typeparam name="T">Verilen xmlin serialize edileceği nesne</typeparam>
        /// <param name="xmlFile">xml</param>
        /// <returns></returns>
        public T DeSerialize<T>(XmlDocument xmlFile)
        {
            return DependencyService.Get<XMLHelper>().DeSerialize<T>(xmlFile);
        }

        /// <summary>
        /// Nesneyi xml Serialize etti
        /// </summary>
        /// <typeparam name="T">xml serialize edilecek nesne</typeparam>
        /// <param name="obj">serialize edilecek nesne</param>
        /// <returns></returns>
        public XmlDocument Serialize<T>(T obj)
        {
            return DependencyService.Get<XMLHelper>().Serialize<T>(obj);
        }

        /// <summary>
        /// Binary datayı xml dokümanına çevirdi
        /// </summary>
        /// <param name="BinaryData"></param>
        /// <returns></returns>
        public XmlDocument ConvertFromBinaryData(Byte[] BinaryData)
        {
            return DependencyService.Get<XMLHelper>().ConvertFromBinaryData(BinaryData);
        }

        }
}
