/*
 * Computes Reed-Solomon check symbols over a Galois field. InitGF, InitCode and Encode must be
 * called in that order, because each uses the tables built by the one before it. The check symbols
 * are read back from res.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class ReedSolomonEncoder2
	{
		int logmod;
		int mlen;
		int[] glog;
		int[] gexp;
		int[] gplz;
		public int[] res;
		public int GetResult(int count)
		{
			return res[count];
		}
		public void InitGF(int poly)
		{
			int b=1;
			int logtotal=0;
			for(;b<=poly;logtotal++)
			{
				b<<=1;
			}
			// b is the highest power of two in poly: for example, poly 19 gives b 16, logtotal 4
			// and logmod 15.
			b>>=1;
			logtotal-=1;
			logmod=(1<<logtotal)-1;

			glog=new int[logmod+1];
			gexp=new int[logmod];
			int nro=1;
			for(int j=0;j<logmod;j++)
			{
				gexp[j]=nro;
				glog[nro]=j;
				nro<<=1;
				if((nro&b)!=0)
				{
					nro^=poly;
				}
			}
		}
		public void InitCode(int nsym,int index)
		{
			gplz=new int[nsym+1];
			mlen=nsym;
			gplz[0]=1;
			for(int i=1;i<=nsym;i++)
			{
				gplz[i]=1;
				for(int j=i-1;j>0;j--)
				{
					if(gplz[j]!=0)
					{
						gplz[j]=gexp[(glog[gplz[j]]+index)%logmod];
					}					
					gplz[j]^=gplz[j-1];					
				}				
				gplz[0]=gexp[(glog[gplz[0]]+index)%logmod];				
				index++;
			}
		}
		public void Encode(int len, int[] data)
		{
			res=new int[mlen];
			for(int i=0;i<mlen;i++)
				res[i]=0;
			for(int i=0;i<len;i++)
			{
				// Shift-register division: res holds the running remainder, with the highest-order
				// term at res[mlen-1].
				int k=res[mlen-1]^data[i];
				for(int j=mlen-1;j>0;j--)
					res[j]=((k!=0)&&(gplz[j]!=0))?res[j-1]^gexp[(glog[k]+glog[gplz[j]])%logmod]:res[j-1];
				res[0]=((k!=0)&&(gplz[0]!=0))?gexp[(glog[k]+glog[gplz[0]])%logmod]:0;
			}
		}	
	}	
}
